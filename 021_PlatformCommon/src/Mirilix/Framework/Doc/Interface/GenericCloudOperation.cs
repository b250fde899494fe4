/*
 * Wraps an arbitrary action as a cloud operation: Execute runs the action and returns null, so
 * callers get no response object, and any exception from the action propagates.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System;
    using System.Threading;

    public class GenericCloudOperation : CloudOperation<CloudOperationResponse>
    {
        private Action m_oOperation;

        public GenericCloudOperation(ACloudStorageAccount pAccount, CancellationToken pToken, Action pOperation) :
            base(pAccount, pToken, null)
        {
            m_oOperation = pOperation;
        }

        public override CloudOperationResponse Execute()
        {
            m_oOperation();
            return null;
        }
    }
}
