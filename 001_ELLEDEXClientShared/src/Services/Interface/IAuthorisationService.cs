namespace ELLEDEX.Client.Shared.Services.Interface;

/// <summary>
/// Signs the user in and out; the host app hands in the implementation.
/// </summary>
public interface IAuthorisationService
{
	/// <summary>
	/// Completes once the user is signed in, then goes to returnUrl where one is given.
	/// </summary>
	Task LoginAsync(CancellationToken cancellationToken = default, string? returnUrl = null);
	Task SignOutAsync();
}
