namespace ELLEDEX.Shared.Models;

/// <summary>
/// The account details a user sends to change; a new e-mail address comes with the code that
/// was sent to it.
/// </summary>
public class ProfileAccountEditPayload
{
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string? VerificationCode { get; set; }
}
