/*
 * Command with CanExecute, Execute and CanExecuteChanged, whose executions are pushed through an
 * Rx Subject to subscribed handlers. Execute checks the can-execute rule, then sends the parameter
 * to every subscriber. Exceptions from the check or from handlers are caught and go to the error
 * callback, or to the Exceptions stream when there is none. The Create factories build plain or
 * toggle commands and attach an execute action.
 */
using System;
using System.Reactive.Subjects;
using System.Reactive;

namespace VeldaTix
{
    public class ReactorCommand : IReactorCommand
    {
        /// <summary>
        /// When null, CanExecute returns false, so the command never runs unless a subclass
        /// overrides CanExecute.
        /// </summary>
        private Func<object, bool> m_oCanExecute;
        private Action<Exception> m_oOnError;
        private Subject<object> m_oExceptions;
        private Subject<object> m_oExecution;

        #region Constructors
        public ReactorCommand()
            : this((Func<object, bool>)null)
        {

        }

        public ReactorCommand(Func<object, bool> pCanExecute)
        {
            m_oCanExecute = pCanExecute;

            m_oExceptions = new Subject<object>();
            m_oExecution = new Subject<object>();
        }

        /// <summary>
        /// pExecutor, when given, is subscribed as an observer of executions.
        /// </summary>
        public ReactorCommand(Action<object> pExecutor, Func<object, bool> pCanExecute, Action<Exception> pOnError)
            : this(pCanExecute)
        {
            m_oOnError = pOnError;
            if (pExecutor != null)
            {
                // Attaches the executor so every accepted Execute call invokes it with the
                // parameter.
                this.Subscribe(pExecutor);
            }
        }

        public static ReactorCommand Create(Func<object, bool> pCanExecute, Action<object> pExecute)
        {
            var fReturn = new ReactorCommand(pCanExecute);
            if (pExecute != null)
            {
                fReturn.Subscribe(pExecute);
            }
            return fReturn;
        }

        public static ReactorToggleCommand Create(Func<object, bool> pCanExecute, Action<object> pExecute, Func<bool> pToggleDelegate)
        {
            var fReturn = new ReactorToggleCommand(pCanExecute, pToggleDelegate);
            if (pExecute != null)
            {
                fReturn.Subscribe(pExecute);
            }
            return fReturn;
        }
        #endregion

        #region IReactorCommand
        public IObservable<object> Exceptions
        {
            get { return m_oExceptions; }
        }

        /// <summary>
        /// Separate from the toggle delegate that ReactorToggleCommand takes in its constructor.
        /// </summary>
        public Func<bool> ToggledDelegate
        {
            get;
            set;
        }
        #endregion

        #region Events
        /// <summary>
        /// Sends a can execute message to the Bind object so an external command (Button) will be updated
        /// to either enabled or disabled.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            if (m_oCanExecute != null)
            {
                return m_oCanExecute(parameter);
            }
            return false;
        }

        /// <summary>
        /// Command execution that will be called be the Binder
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            try
            {
                // Passes when the constructor's rule accepts the parameter, or else when the
                // virtual CanExecute does, so an override can admit what the rule rejects.
                // Example: with no rule and no override, both checks are false and nothing is
                // sent.
                if ((m_oCanExecute != null && m_oCanExecute(parameter))
                    || this.CanExecute(parameter))
                {
                    if (m_oExecution != null)
                    {
                        // Subject.OnNext calls subscribers synchronously, so an exception thrown
                        // by a handler surfaces here and is caught below.
                        m_oExecution.OnNext(parameter);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error callback takes priority; only without one does the exception become a
                // value on Exceptions.
                if (m_oOnError != null)
                {
                    m_oOnError(ex);
                }
                else if (m_oExceptions != null)
                {
                    m_oExceptions.OnNext(ex);
                }
            }
        }

        public IDisposable Subscribe(IObserver<object> pExecute)
        {
            // Errors on the execution stream are forwarded as values onto Exceptions instead of
            // ending the observer; completion only writes to the console.
            var fReturn =
                m_oExecution.Subscribe(
                    Observer.Create<object>(pExecute.OnNext, m_oExceptions.OnNext, () => { Console.WriteLine("Completed"); }));

            return fReturn;
        }

        /// <summary>
        /// Bound controls react by querying CanExecute again; the pCanExecute argument is not read
        /// here.
        /// </summary>
        public void DoCanExecuteChanged(bool pCanExecute)
        {
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
