/*
 * Lazily grown list of targeted annotation property providers, shared application-wide, where each
 * slot index names one panel's provider. Providers are created on first request and kept, so a
 * given index always returns the same instance, and every provider shares the one batch annotation
 * manager.
 */
using System.Collections.Generic;
using Mirilix.Core.Application.Annotations;

namespace Mac.Common
{
    public class TargetedAnnotationPropertyProviderCollectionMac : ITargetedAnnotationPropertyProviderCollectionMac
    {
        private readonly List<Mac.Common.ITargetedAnnotationPropertyProviderMac> _internalList;
        private readonly IBatchAnnotationManager _batchManager;

        public TargetedAnnotationPropertyProviderCollectionMac(IBatchAnnotationManager pBatchManager)
        {
            _internalList = new List<Mac.Common.ITargetedAnnotationPropertyProviderMac>();
            _batchManager = pBatchManager;
        }

        public Mac.Common.ITargetedAnnotationPropertyProviderMac GetElementAtIndex(int pIndex)
        {
            // Adds just enough providers to make pIndex valid. E.g. with Count 0 and pIndex 1, x
            // runs -2 and -1, adding two. When Count > pIndex, x starts at 0 or above and nothing
            // is added.
            for (int x = _internalList.Count - (pIndex + 1); x < 0; x++)
            {
                _internalList.Add(new Mac.Common.TargetedAnnotationPropertyProviderMac(_batchManager));
            }

            return _internalList[pIndex];
        }
    }
}
