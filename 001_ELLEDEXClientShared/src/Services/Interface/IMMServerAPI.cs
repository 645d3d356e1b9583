/*
 * Implemented by MMServerHttpAPI and registered scoped; ProfileAccount uses its user, profile,
 * verification and password calls.
 */
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Enum;
using ELLEDEX.Shared.Models.PriceEntry;
using ELLEDEX.Shared.Models.PriceReveal;
using ELLEDEX.Shared.Models.ResponsePayload;
using System.Globalization;

namespace ELLEDEX.Client.Shared.Services.Interface;

/// <summary>
/// The web server's price reveal, price entry, user and version routes.
/// </summary>
public interface IMMServerAPI
{
	Task<HttpResponseMessage> PostAsync(string uri, HttpContent content);
	Task<PriceRevealResponse> GetSitePrices(PriceRevealPayload payload);
	/// <summary>
	/// The same price reveal as the payload overload, taking the fuel and the site ids directly.
	/// </summary>
	Task<PriceRevealResponse> GetSitePrices(int fuelId, List<int> siteIds);
	Task<bool> UploadPriceEntry(PriceEntryPayload payload);
	Task<IEnumerable<SiteFuel>> GetSiteFuels(int surveyEntityId);
	Task<UserResponse> GetUser();
	/// <summary>
	/// ProfileAccount treats Success and EmailAlreadyExists apart and reports every other value as
	/// an error.
	/// </summary>
	Task<UpdateProfileResultEnum> UpdateUserProfile(ProfileAccountEditPayload payload);
	/// <summary>
	/// ProfileAccount calls this only after checking that the code has exactly six characters.
	/// </summary>
	Task<bool> UpdatePassword(string newPassword, string verificationCode);
	Task<bool> SendEmailVerification(string email, CultureInfo culture);
	Task<EmailVerificationResponse> IsEmailVerificationCodeValid(string code);
	Task<bool> DeleteData();
	Task<IDictionary<string, SupportedVersion>> GetVersions();
}
