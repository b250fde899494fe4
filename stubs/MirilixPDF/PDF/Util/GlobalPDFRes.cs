// Stand-in for the PDF engine: GlobalPDFRes, the resources that annotations share across documents, kept by their IDs.
using System.Collections.Generic;

namespace Mirilix.PDF.Util
{
	public class GlobalPDFRes
	{
		readonly Dictionary<string, string> m_oResources = new Dictionary<string, string> ();

		public void Set (string pID, string pData) => m_oResources[pID] = pData;

		/// <summary>True, with the data, when a resource of that ID is kept.</summary>
		public bool Get (string pID, ref string pData)
		{
			if (pID == null || !m_oResources.TryGetValue (pID, out string data))
				return false;
			pData = data;
			return true;
		}

		/// <summary>The length of the resource's data, 0 when none is kept.</summary>
		public long GetSize (string pID)
		{
			string data = null;
			return Get (pID, ref data) && data != null ? data.Length : 0;
		}
	}
}
