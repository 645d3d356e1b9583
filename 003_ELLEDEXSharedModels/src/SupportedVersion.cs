/*
 * A supported flag with an update message that is empty by default.
 */
namespace ELLEDEX.Shared.Models;

public class SupportedVersion
{
    public bool IsSupported { get; set; }
    public string UpdateMessage { get; set; } = string.Empty;
}
