/*
 * Cookie consent state, a change event, and the consent dialog.
 */
namespace ELLEDEX.Client.Shared.Services.Interface;

public interface ICookieConsentService
{
	bool IsConsentNeeded { get; }
	bool IsPreferenceAllowed { get; }
	event EventHandler? ConsentChanged;
	Task ShowCookieDialog();
}
