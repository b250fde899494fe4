/*
 * Keeps a forward and a backward dictionary in step, so a pair can be found from either side.
 */
namespace SelleTro
{
	public class BiDirectionalDictionary<U,T> where U : class where T : class
	{
		System.Collections.Generic.Dictionary<U,T> m_oForward;
		System.Collections.Generic.Dictionary<T,U> m_oBackward;
		
		public BiDirectionalDictionary ()
		{
			m_oForward = new System.Collections.Generic.Dictionary<U, T>();
			m_oBackward = new System.Collections.Generic.Dictionary<T, U>();
		}
		
		public void Add(U pU, T pT)
		{
			m_oForward.Add(pU, pT);
			// A duplicate pT throws here after the forward entry has already been stored, so the
			// two maps then disagree. A null key on either side throws.
			m_oBackward.Add(pT, pU);
		}
		
		/// <summary>
		/// If U and T are the same type, calls to the two TryGetValue overloads become ambiguous;
		/// use the Forward or Backward names instead.
		/// </summary>
		public bool TryGetValue(U pU, out T pT)
		{
			return m_oForward.TryGetValue(pU, out pT);
		}
		public bool TryGetValue(T pT, out U pU)
		{
			return m_oBackward.TryGetValue(pT, out pU);
		}
		
		public bool TryGetValueForward(U pU, out T pT)
		{
			return m_oForward.TryGetValue(pU, out pT);
		}

		public bool TryGetValueBackward(T pT, out U pU)
		{
			return m_oBackward.TryGetValue(pT, out pU);
		}
	}
}
