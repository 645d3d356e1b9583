using _Microsoft.Android.Resource.Designer;

namespace ElroZaApp
{
    /// <summary>
    /// Android resource data for self-creation
    /// Used for the Android splash screen
    /// </summary>
    public partial class Resource : ResourceConstant
    {
    }
}
