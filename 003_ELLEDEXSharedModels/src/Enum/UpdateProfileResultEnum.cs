namespace ELLEDEX.Shared.Models.Enum;

/// <summary>
/// The server's answer to a profile update.
/// </summary>
public enum UpdateProfileResultEnum
{
    Success = 0,
    EmailAlreadyExists = 1,
    EmailInvalidCode = 2,
    Error = 3
}
