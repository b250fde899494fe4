using System.ComponentModel;
using System.Threading.Tasks;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A value that is being loaded. Result is the default until the task has run to completion,
    /// then the task's result, and bound views are told when it arrives, on the thread that
    /// created this (the main thread for the views). A failed or cancelled load leaves Result at
    /// the default and keeps the exception.
    /// </summary>
    public class AsyncResult<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public AsyncResult(Task<T> pTask)
        {
            Task = pTask;
            if (pTask.IsCompleted)
            {
                Take(pTask);
            }
            else
            {
                pTask.ContinueWith(t =>
                {
                    Take(t);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Result)));
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
                }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default);
            }
        }

        public AsyncResult(T pResult) : this(System.Threading.Tasks.Task.FromResult(pResult))
        {
        }

        public Task<T> Task { get; }

        public T Result { get; private set; }

        public System.Exception Exception { get; private set; }

        public bool IsCompleted
        {
            get { return Task.IsCompleted; }
        }

        private void Take(Task<T> pTask)
        {
            if (pTask.Status == TaskStatus.RanToCompletion)
                Result = pTask.Result;
            else
                Exception = pTask.Exception?.GetBaseException();
        }
    }
}
