/*
 * Opens a full-screen, headerless dialog that Escape and backdrop clicks cannot dismiss, handing
 * over the update message through a static property shared by every instance.
 */
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared.Dialogs
{
    public partial class VersionUnsupportedDialog
    {
        private static string UpdateMessage { get; set; } = "";

        public static void Show(IDialogService dialogService, string updateMessage)
        {
            UpdateMessage = updateMessage;
            DialogOptions options = new()
            {
                CloseOnEscapeKey = false,
                BackdropClick = false,
                FullScreen = true,
                NoHeader = true
            };

            dialogService.Show<VersionUnsupportedDialog>(string.Empty, options);
        }
    }
}
