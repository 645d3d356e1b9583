/*
 * Holds a new password and a verification code, both empty by default.
 */
namespace ELLEDEX.Shared.Models.ResponsePayload;

public class ChangePasswordPayload
{
    public string Password { get; set; } = string.Empty;
    public string VerificationCode { get; set; } = string.Empty;
}
