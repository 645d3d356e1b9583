/*
 * Shows a full-screen onboarding carousel and marks the user as onboarded when it opens. The image
 * list is built once from the deployment type. A "uk" deployment uses its own asset folder and
 * leaves out slides 5 and 6. The carousel reports index changes, and the title and subtitle
 * getters read the entry at the current index. Closing the dialog returns no result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using ELLEDEX.Client.Shared.Services.Interface;
using ELLEDEX.Shared.Models;
using ELLEDEX.Shared.Models.Options;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared.Dialogs
{
    public partial class OnboardingDialog : ComponentBase
    {
        [Inject]
        private NavigationManager _navigationManager { get; set; } = null!;

        [Inject]
        private IStorageService _storageService { get; set; } = null!;

        [CascadingParameter]
        public MudDialogInstance MudDialog { get; set; } = null!;

        [Inject]
        private ApplicationSettings _settings { get; set; }

        /// <summary>
        /// Replaced as a whole by GetOnboardImages; the empty default keeps the title getters from
        /// failing before it runs.
        /// </summary>
        public IEnumerable<OnboardImage> onboardImages { get; set; } = [];
        /// <summary>
        /// Position in onboardImages, not the slide number; in a UK list, index 4 is onboard7.
        /// </summary>
        public int carouselCurrentIndex { get; set; }

        /// <summary>
        /// Upper slide number, matching the 1 to 10 cases in GetImageTitle.
        /// </summary>
        private readonly int numberOfImages = 10;

        protected override void OnInitialized()
        {
            // OnInitialized runs before OnInitializedAsync, so the list exists before the storage
            // call is awaited.
            GetOnboardImages();
        }

        protected override async Task OnInitializedAsync()
        {
            // The user is marked onboarded as soon as the dialog initializes, whether or not they
            // view every slide.
            await _storageService.SetUserOnboarded();
        }

        public void GetOnboardImages()
        {
            List<OnboardImage> images = [];
            // The comparison ignores case, so "UK" also matches, and a null DeploymentType counts
            // as not UK.
            bool isUK = string.Equals(_settings.DeploymentType,
                "uk", StringComparison.CurrentCultureIgnoreCase);
            string path = (isUK) ? "onboardingUK" : "onboarding";
            for (int i = 1; i <= numberOfImages; i++)
            {
                // Skipping 5 and 6 yields 8 entries for UK (1 to 4 and 7 to 10) against 10
                // otherwise.
                if (isUK && (i is 5 or 6))
                {
                    continue;
                }

                // The file name and the title both use the slide number i rather than the list
                // position, so each title stays with its image after the skip.
                OnboardImage img = new()
                {
                    ImageSource = $"_content/ELLEDEX.Client.Shared/assets/{path}/" +
                    $"onboard{i}.PNG",
                    Title = GetImageTitle(i),
                    SubTitle = "Functionality !"
                };

                images.Add(img);
            }

            onboardImages = images;
        }

        public void HandleCarouselIndexChange(int index)
        {
            carouselCurrentIndex = index;
            StateHasChanged();
        }

        public string GetOnboardingTitle()
        {
            // An index at or beyond the list length returns an empty string instead of reaching
            // ElementAt.
            if (onboardImages.Count() > carouselCurrentIndex)
            {
                return onboardImages.ElementAt(carouselCurrentIndex).Title;
            }
            else
            {
                return "";
            }
        }

        public string GetOnboardingSubTitle()
        {
            if (onboardImages.Count() > carouselCurrentIndex)
            {
                return onboardImages.ElementAt(carouselCurrentIndex).SubTitle;
            }
            else
            {
                return "";
            }
        }

        public void NavigateToHome()
        {
            // Closes with no result data, and the dialog is not awaited by Show.
            MudDialog.Close();
        }

        private static string GetImageTitle(int i)
        {
            switch (i)
            {
                case 1:
                    return "Green is good - Quickly find your cheapest site";
                case 2:
                    return "Make good choices and save!";
                case 3:
                    return "Filter by brands and fuels";
                case 4:
                    return "Update prices and help the community";
                case 5:
                    return "Stay ahead of the curve with our forecasting graph!";
                case 6:
                    return "Look into the past with price history";
                case 7:
                    return "Manage your account details";
                case 8:
                    return "Stylize your map!";
                case 9:
                    return "Find out what we are all about!";
                case 10:
                    return "Have questions? Got Answers!";
                // Numbers outside 1 to 10 get an empty title.
                default:
                    return "";
            }
        }

        public static void Show(IDialogService dialogService)
        {
            // Escape closes the dialog but a backdrop click does not, and with no header shown the
            // empty title passed below stays unseen.
            DialogOptions options = new()
            {
                CloseOnEscapeKey = true,
                BackdropClick = false,
                FullScreen = true,
                NoHeader = true
            };

            dialogService.Show<OnboardingDialog>(string.Empty, options);
        }
    }
}
