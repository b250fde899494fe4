namespace Mirilix.Core.Registration.Dependencies
{
    using System;

    /// <summary>
    /// Holds the platform's registration factory. The platform creates its factory at start and
    /// registers it here with Create; until then Worker is null.
    /// </summary>
    public static class RegistrationFactory
    {
        private static ARegistrationFactory _worker;

        public static ARegistrationFactory Worker
        {
            get
            {
                return _worker;
            }
        }

        public static void Create(ARegistrationFactory pWorker)
        {
            _worker = pWorker;
        }
    }
}
