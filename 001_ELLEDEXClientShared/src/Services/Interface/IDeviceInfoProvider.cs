using ELLEDEX.Shared.Models.Enum;

namespace ELLEDEX.Client.Shared.Services.Interface;

/// <summary>
/// What the host app runs on; the host app hands in the implementation.
/// </summary>
public interface IDeviceInfoProvider
{
	DeviceType GetDeviceType();
	bool IsMauiApp();
}
