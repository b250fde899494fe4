// Stand-in for Apple's Security framework (Xamarin.Mac): SecTrust.
namespace Security
{
	/// <summary>
	/// Holds the result of a trust evaluation made elsewhere and gives it back from Evaluate.
	/// </summary>
	public class SecTrust
	{
		private readonly SecTrustResult m_eResult;

		public SecTrust(SecTrustResult pResult)
		{
			m_eResult = pResult;
		}

		public SecTrustResult Evaluate()
		{
			return m_eResult;
		}
	}
}
