/*
 * A flag for whether the user has attempted geolocation.
 */
namespace ELLEDEX.Client.Shared.Services.Interface;

public interface ISessionService
{
	bool UserAttemptedGeolocation();
	void SetUserAttemptedGeolocation(bool value);
}
