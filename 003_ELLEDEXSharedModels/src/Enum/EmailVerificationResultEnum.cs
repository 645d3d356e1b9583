/*
 * Possible outcomes of an email verification, Verified being zero.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum EmailVerificationResultEnum
{
    Verified = 0,
    Expired = 1,
    Invalid = 2,
    Cancelled = 3,
    Issue = 4
}
