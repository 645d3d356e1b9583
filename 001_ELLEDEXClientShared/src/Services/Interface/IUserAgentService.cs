/*
 * Returns the user agent string, or null where none is had.
 */
namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IUserAgentService
{
	Task<string?> GetUserAgent();
}
