using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Holds the platform's utilities factory. The platform creates its factory at start and
    /// registers it here with Create; until then Worker is null.
    /// </summary>
    public static class UtilitiesFactory
    {
        private static AUtilitiesFactory s_oWorker;

        public static AUtilitiesFactory Worker
        {
            get { return s_oWorker; }
        }

        public static void Create(AUtilitiesFactory pWorker)
        {
            s_oWorker = pWorker;
        }
    }
}
