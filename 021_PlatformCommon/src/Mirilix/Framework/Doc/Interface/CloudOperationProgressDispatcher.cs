/*
 * Routes progress updates for named cloud activities to progress indicators kept in one static
 * key-to-indicator map. A caller registers an indicator under a key, reports progress by that key,
 * and unregisters it when done. Every method except registration ignores keys it does not hold.
 */
using System;
using System.Collections.Generic;
using SelleTro.GUI.ActivityIndicator;

namespace Mirilix.Framework.Doc.Interface
{
	public static class CloudOperationProgressDispatcher
	{
		static CloudOperationProgressDispatcher ()
		{
            m_oActivityIndicators = new Dictionary<String, IProgressIndicator>();
		}

        public static void RegisterActivity(IProgressIndicator pActivity, String pKey)
		{
			// Indexer assignment replaces any indicator already registered under the same key
			// instead of throwing.
			m_oActivityIndicators[pKey] = pActivity;
		}

        public static void UnregisterActivity(String pKey)
		{
            IProgressIndicator progress;
			if (m_oActivityIndicators.TryGetValue (pKey, out progress)) 
			{
                // Progress drops to 0 before removal, so the indicator is left at zero once it
                // stops receiving updates.
                progress.UpdateProgress(0);
			}
			m_oActivityIndicators.Remove (pKey);
		}

        public static void OnProgressChanged(Int32 pProgress, String pActivityKey)
		{
            IProgressIndicator progress;
			if (m_oActivityIndicators.TryGetValue (pActivityKey, out progress)) 
			{
                progress.UpdateProgress(pProgress);
			}
		}

        public static void CancelActivity(String pKey)
		{
            IProgressIndicator progress;
			// Hides the indicator but keeps it registered, so later progress for this key still
			// reaches it until UnregisterActivity.
			if (m_oActivityIndicators.TryGetValue (pKey, out progress))
				progress.Hide ();
		}

		static private Dictionary<String, IProgressIndicator> m_oActivityIndicators;
	}
}
