namespace ELLEDEX.Shared.Models.Enum;

/// <summary>
/// EmailInvalidCode and Error share the value 2, so the two cannot be told apart at runtime.
/// </summary>
public enum UpdateProfileResultEnum
{
    Success = 0,
    EmailAlreadyExists = 1,
    EmailInvalidCode = 2,
    Error = 2
}
