/*
 * Command that adds an on/off state read from a delegate; its execution rules are inherited from
 * ReactorCommand.
 */
using System;
using System.Reactive.Subjects;
using System.Reactive;

namespace VeldaTix
{
    public class ReactorToggleCommand : ReactorCommand, IReactorToggleCommand
    {
        #region Attributes
        private Func<bool> m_oToggleDelegate;
        #endregion

        #region Constructors
        public ReactorToggleCommand()
        {

        }

        public ReactorToggleCommand(Func<object, bool> pCanExecute, Func<bool> pToggleDelegate)
            : base(pCanExecute)
        {
            m_oToggleDelegate = pToggleDelegate;
        }
        #endregion Constructors

        /// <summary>
        /// Returns false when no toggle delegate was given, as with the parameterless constructor;
        /// the inherited ToggledDelegate property is not consulted.
        /// </summary>
        public bool GetToggledState()
        {
            bool fReturn = false;

            if (m_oToggleDelegate != null)
            {
                fReturn = m_oToggleDelegate();
            }

            return fReturn;
        }
    }
}
