// Sign-in stand-in for Azure AD B2C: the test user it signs in, from the "SignIn" settings. The
// access token is the one the server stand-in knows this user by.
namespace SignIn;

public class SignInSettings
{
    public int UserId { get; set; }
    public string Name { get; set; } = "";
    public string Email { get; set; } = "";
    public string AccessToken { get; set; } = "";
}
