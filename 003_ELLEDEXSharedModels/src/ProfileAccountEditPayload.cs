namespace ELLEDEX.Shared.Models;

/// <summary>
/// The account details a user sends to change. A new e-mail address must have been verified
/// with a code first.
/// </summary>
public class ProfileAccountEditPayload
{
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
}
