// Stand-in for the PDF engine: IJSHTTPProvider, what sends the HTTP requests of document JavaScript (no member is called).
namespace Mirilix.PDF.JavaScript
{
	public interface IJSHTTPProvider
	{
	}
}
