/*
 * A user's first name, last name and e-mail, each empty by default.
 */
namespace ELLEDEX.Shared.Models.ResponsePayload;

public class UserResponse
{
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
}
