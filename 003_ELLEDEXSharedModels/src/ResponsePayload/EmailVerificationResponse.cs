/*
 * Wraps the outcome of an e-mail verification as one enum value.
 */
using ELLEDEX.Shared.Models.Enum;

namespace ELLEDEX.Shared.Models.ResponsePayload;

public record EmailVerificationResponse(EmailVerificationResultEnum Result);
