/*
 * Carries the integer or boolean outcome of a data store operation.
 */
namespace Mirilix.PDF.Database
{
    public class DataStoreResult
    {
        public DataStoreResult() { }

        public int IntegerResult { get; set; }
        public bool BooleanResult { get; set; }
    }
}
