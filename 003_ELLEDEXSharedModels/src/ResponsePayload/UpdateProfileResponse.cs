/*
 * Reports the outcome of a profile update as one enum value.
 */
using ELLEDEX.Shared.Models.Enum;

namespace ELLEDEX.Shared.Models.ResponsePayload;

public class UpdateProfileResponse
{
    public UpdateProfileResultEnum Result { get; set; }
}
