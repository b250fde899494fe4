namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Runs data store operations and turns any exception they throw into a null result.
    /// </summary>
    public class DataStoreConductor
    {
        public DataStoreConductor() { }

        /// <summary>
        /// Executes the requested data store operation.
        /// </summary>
        /// <typeparam name="T">The return type of the data store operation.</typeparam>
        /// <param name="pQuery">The <see cref="IDataStoreOperation{T}"/> to be executed.</param>
        /// <returns>The results of the requested operation. Can be null.</returns>
        public T Execute<T>(IDataStoreOperation<T> pQuery) where T : class
        {
            // Every exception is swallowed, so callers cannot tell a failed operation from one
            // that returned null.
            try
            {
                return pQuery.Execute();
            }
            catch
            {
            }

            return null;
        }
    }
}
