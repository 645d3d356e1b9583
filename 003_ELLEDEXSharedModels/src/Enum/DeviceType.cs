/*
 * Kinds of client device, with Unknown as the zero default.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum DeviceType
{
    Unknown = 0,
    Android = 1,
    IOS = 2,
    WEB = 3,
    Desktop = 4
}
