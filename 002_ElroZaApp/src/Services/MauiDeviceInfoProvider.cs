/*
 * Always reports the device type as Desktop and identifies the host as a MAUI app.
 */
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Enum;

namespace ElroZaApp.Services
{
    public class MauiDeviceInfoProvider : IDeviceInfoProvider
    {
        public DeviceType GetDeviceType() => DeviceType.Desktop;


        public bool IsMauiApp() => true;
    }
}
