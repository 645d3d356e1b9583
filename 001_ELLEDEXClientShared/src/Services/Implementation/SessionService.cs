/*
 * Holds one in-memory flag, false until set, recording whether the user tried geolocation; it
 * lives only as long as this instance.
 */
using ELLEDEX.Client.Shared.Services.Interface;

namespace ELLEDEX.Client.Shared.Services.Implementation;
public class SessionService : ISessionService
{
	private bool _userAttemptedGeolocation;

	public bool UserAttemptedGeolocation()
	{
		return _userAttemptedGeolocation;
	}

	public void SetUserAttemptedGeolocation(bool value)
	{
		_userAttemptedGeolocation = value;
	}
}
