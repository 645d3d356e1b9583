/*
 * Lets a route skip response interception, and reports a success flag.
 */
namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IHttpClientInterceptorService
{
	void IgnoreInterceptResponseForSpecifiedRoute(string apiUrl);
	bool IsSuccess();
}
