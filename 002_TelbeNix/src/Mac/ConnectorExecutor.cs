using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TelbeNix.Utilities;

namespace TelbeNix.Mac
{
	/// <summary>
	/// Hands out a ConnectorExecutor; a caller of the connectors assigns one to
	/// ConnectorExecutorFactory.Factory before using them (the program's start assigns none).
	/// </summary>
	public class ConnectorExecutorFactorySync : ConnectorExecutorFactory
	{
		public override IConnectorExecutor CreateExecutor()
		{
			return new ConnectorExecutor();
		}
	}

	/// <summary>
	/// Runs every action and request inline on the calling thread: the callbacks have run when a
	/// call returns, so callers can read what their callbacks stored right after it, and an
	/// exception thrown in a callback reaches the caller. The connectors' own operations already
	/// run on a background thread.
	/// </summary>
	public class ConnectorExecutor : IConnectorExecutor
	{
		public ConnectorExecutor()
		{
		}

		public void Execute(Action pAction)
		{
			pAction();
		}

		public void Execute(IConnection pConnection)
		{
			pConnection.Start();
		}

		public void Execute(string pUrl,
							Action<IConnection, ConnectionResponse> pFinished,
							Action<IConnection, int, string> pFailed,
							ConnectionData pConnectionData,
							string pHttpMethod = WebHttpMethod.Get,
							IServerResponseTranslator pTranslator = null)
		{
			Execute(new HttpConnection(pUrl, pHttpMethod, pConnectionData, pTranslator, pFinished, pFailed));
		}

		public void ExecuteDownload(string pUrl,
									string pSaveLocation,
									ConnectionData pConnectionData,
									Action<IConnection, ConnectionResponse> pComplete,
									Action<IConnection, int, string> pFailed,
									string pHttpMethod = WebHttpMethod.Get,
									IServerResponseTranslator pTranslator = null)
		{
			Execute(new HttpConnection(pUrl, pHttpMethod, pConnectionData, pTranslator, pComplete, pFailed) { SaveLocation = pSaveLocation });
		}

		public void ExecuteUpload(string pUrl,
								  string pFileLocation,
								  ConnectionData pConnectionData,
								  Action<IConnection, ConnectionResponse> pComplete,
								  Action<IConnection, int, string> pFailed,
								  string pHttpMethod = WebHttpMethod.Put)
		{
			Execute(new HttpConnection(pUrl, pHttpMethod, pConnectionData, null, pComplete, pFailed) { UploadLocation = pFileLocation });
		}
	}

	/// <summary>
	/// One HTTP request: Start sends it (to the address WebUtilities.ServiceAddress gives, when
	/// set), follows redirects, and calls the finished callback for a 2xx reply or the failed
	/// callback with the translated status and message otherwise. A download goes to SaveLocation
	/// and an upload is read from UploadLocation, both reporting progress through the connection
	/// data's callbacks, which can cancel.
	/// </summary>
	public class HttpConnection : IConnection, IConnectionDelegate
	{
		private const int BLOCK_SIZE = 64 * 1024;

		private static readonly HttpClient s_oClient = CreateClient(null);

		private readonly string m_sUrl;
		private readonly string m_sMethod;
		private readonly ConnectionData m_oConnectionData;
		private readonly IServerResponseTranslator m_oTranslator;
		private readonly Action<IConnection, ConnectionResponse> m_oFinished;
		private readonly Action<IConnection, int, string> m_oFailed;
		private readonly CancellationTokenSource m_oCancel;
		private readonly ManualResetEventSlim m_oDone = new ManualResetEventSlim(false);

		public HttpConnection(string pUrl, string pMethod, ConnectionData pConnectionData, IServerResponseTranslator pTranslator,
							  Action<IConnection, ConnectionResponse> pFinished, Action<IConnection, int, string> pFailed)
		{
			m_sUrl = pUrl;
			m_sMethod = string.IsNullOrEmpty(pMethod) ? WebHttpMethod.Get : pMethod;
			m_oConnectionData = pConnectionData ?? new ConnectionData();
			m_oTranslator = pTranslator;
			m_oFinished = pFinished;
			m_oFailed = pFailed;
			m_oCancel = CancellationTokenSource.CreateLinkedTokenSource(m_oConnectionData.CancelToken);
		}

		public string SaveLocation { get; set; }

		public string UploadLocation { get; set; }

		public string CustomRunMode
		{
			get { return null; }
		}

		public ConnectionResponse Response { get; private set; }

		public bool Canceled { get; set; }

		public int Error { get; private set; }

		public void Cancel()
		{
			Canceled = true;
			m_oCancel.Cancel();
		}

		public void Signal()
		{
			m_oDone.Set();
		}

		/// <summary>
		/// The request runs first; the callbacks run after it, outside its error handling, so what
		/// they throw goes to the caller.
		/// </summary>
		public void Start()
		{
			string error = null;
			try
			{
				Response = Send();
				if (!WebUtilities.IsErrorHttpStatusCode(Response.StatusCode))
				{
					Error = 0;
				}
				else
				{
					Error = (m_oTranslator != null) ? m_oTranslator.RemapResponseStatusCode(Response.StatusCode, Response.Response ?? string.Empty) : Response.StatusCode;
					if (m_oTranslator != null && m_oTranslator.IgnoreError(Error))
					{
						Error = 0;
					}
					else
					{
						error = (m_oTranslator != null) ? m_oTranslator.GetErrorMessageFromResponse(Response.Response ?? string.Empty) : null;
						if (string.IsNullOrEmpty(error))
							error = string.IsNullOrEmpty(Response.Response) ? WebUtilities.GetMessageForStatusCode(Error) : Response.Response;
					}
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is IOException || e is OperationCanceledException || e is UnauthorizedAccessException)
			{
				// A cancel may reach here wrapped in the transport's own exception.
				Canceled = m_oCancel.IsCancellationRequested;
				Error = Canceled ? 0 : -1;
				error = Canceled ? WebUtilities.GetMessageForStatusCode(0) : e.Message;
			}
			Signal();

			ConnectorUtilities.Log(string.Format("{0} {1}: {2}", m_sMethod, m_sUrl, (error == null) ? "done" : Error + " " + error));
			if (error == null)
			{
				if (m_oFinished != null)
					m_oFinished(this, Response);
			}
			else if (m_oFailed != null)
			{
				m_oFailed(this, Error, error);
			}
		}

		private ConnectionResponse Send()
		{
			string url = WebUtilities.MapServiceUrl(m_sUrl);
			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(m_sMethod), url);

			string contentType = null;
			foreach (var header in m_oConnectionData.Headers)
			{
				if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
					contentType = header.Value;
				else
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}

			if (UploadLocation != null)
			{
				request.Content = new UploadContent(UploadLocation, m_oConnectionData, m_oCancel);
			}
			else if (m_oConnectionData.Body != null || m_sMethod == WebHttpMethod.Post || m_sMethod == WebHttpMethod.Put)
			{
				request.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(m_oConnectionData.Body ?? string.Empty));
			}
			if (request.Content != null && contentType != null)
			{
				request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
			}

			HttpClient client = (m_oConnectionData.Credentials != null) ? CreateClient(m_oConnectionData.Credentials) : s_oClient;
			try
			{
				using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead, m_oCancel.Token))
				{
					int status = (int)response.StatusCode;
					if (SaveLocation != null && !WebUtilities.IsErrorHttpStatusCode(status))
					{
						SaveResponse(response);
						return new ConnectionResponse { StatusCode = status, Response = string.Empty };
					}
					using (StreamReader reader = new StreamReader(response.Content.ReadAsStream(m_oCancel.Token)))
					{
						return new ConnectionResponse { StatusCode = status, Response = reader.ReadToEnd() };
					}
				}
			}
			finally
			{
				if (client != s_oClient)
					client.Dispose();
			}
		}

		/// <summary>
		/// Writes the reply to SaveLocation, reporting the share of FileSize (or of the reply's
		/// length) received after each block. A cancel from the callback or the token removes the
		/// partial file.
		/// </summary>
		private void SaveResponse(HttpResponseMessage pResponse)
		{
			long size = (m_oConnectionData.FileSize > 0) ? m_oConnectionData.FileSize : (pResponse.Content.Headers.ContentLength ?? 0);
			bool canceled = false;
			using (Stream input = pResponse.Content.ReadAsStream(m_oCancel.Token))
			using (FileStream output = new FileStream(SaveLocation, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				byte[] buffer = new byte[BLOCK_SIZE];
				long total = 0;
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					output.Write(buffer, 0, read);
					total += read;
					if (m_oConnectionData.DownloadCallback != null)
					{
						DownloadEventArgs args = new DownloadEventArgs { PercentDownloaded = (size > 0) ? (int)Math.Min(100, total * 100 / size) : 100 };
						m_oConnectionData.DownloadCallback(args);
						if (args.Cancel)
							m_oCancel.Cancel();
					}
					if (m_oCancel.IsCancellationRequested)
					{
						canceled = true;
						break;
					}
				}
			}
			if (canceled)
			{
				File.Delete(SaveLocation);
				throw new OperationCanceledException(m_oCancel.Token);
			}
		}

		/// <summary>
		/// Follows redirects and trusts a server whose certificate does not check out only when the
		/// user has trusted its host before (ServerTrustSession.TrustedDomains).
		/// </summary>
		private static HttpClient CreateClient(NetworkCredential pCredentials)
		{
			HttpClientHandler handler = new HttpClientHandler
			{
				AllowAutoRedirect = true,
				Credentials = pCredentials,
				PreAuthenticate = pCredentials != null,
				ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) =>
				{
					if (errors == SslPolicyErrors.None)
						return true;
					lock (ServerTrustSession.TrustedDomains)
					{
						return ServerTrustSession.TrustedDomains.Contains(request.RequestUri.Host);
					}
				}
			};
			return new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
		}

		/// <summary>
		/// A file sent as the request body in blocks, reporting progress through the upload
		/// callback; a cancel from the callback stops the request.
		/// </summary>
		private class UploadContent : HttpContent
		{
			private readonly string m_sFile;
			private readonly ConnectionData m_oConnectionData;
			private readonly CancellationTokenSource m_oCancel;

			public UploadContent(string pFile, ConnectionData pConnectionData, CancellationTokenSource pCancel)
			{
				m_sFile = pFile;
				m_oConnectionData = pConnectionData;
				m_oCancel = pCancel;
			}

			protected override void SerializeToStream(Stream pStream, TransportContext pContext, CancellationToken pToken)
			{
				using (FileStream input = new FileStream(m_sFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					if (m_oConnectionData.FileSize <= 0)
						m_oConnectionData.FileSize = input.Length;
					byte[] buffer = new byte[BLOCK_SIZE];
					long total = 0;
					int read;
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						pStream.Write(buffer, 0, read);
						total += read;
						if (Uploader.FireCallback(m_oConnectionData, read, total))
						{
							m_oCancel.Cancel();
							throw new OperationCanceledException(m_oCancel.Token);
						}
					}
				}
			}

			protected override Task SerializeToStreamAsync(Stream pStream, TransportContext pContext)
			{
				SerializeToStream(pStream, pContext, CancellationToken.None);
				return Task.CompletedTask;
			}

			protected override bool TryComputeLength(out long pLength)
			{
				pLength = new FileInfo(m_sFile).Length;
				return true;
			}
		}
	}
}
