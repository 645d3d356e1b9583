/*
 * An image source with its title and subtitle, each empty by default.
 */
namespace ELLEDEX.Shared.Models;

public class OnboardImage
{
    public string ImageSource { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string SubTitle { get; set; } = string.Empty;
}
