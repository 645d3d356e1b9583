using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models.Enum;

namespace ElroZaApp.Services
{
    public class MauiDeviceInfoProvider : IDeviceInfoProvider
    {
        /// <summary>
        /// Always reports Desktop, so the shared interface lays itself out as it would on a desktop
        /// browser.
        /// </summary>
        private DeviceType deviceType { get; set; } = DeviceType.Desktop;

        public DeviceType GetDeviceType() => deviceType;


        public bool IsMauiApp() => true;
    }
}
