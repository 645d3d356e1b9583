/*
 * Code-behind for a carousel of onboarding images that stores the selected slide index and
 * forwards every selection change to the parent component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ELLEDEX.Client.Shared.Resources;
using ELLEDEX.Shared.Models;
using MudBlazor.Utilities;

namespace ELLEDEX.Client.Shared.Shared;

public partial class OnboardingCarousel
{
    [Parameter]
    public IEnumerable<OnboardImage>? Images { get; set; }

    [Parameter]
    public EventCallback<int> OnCarouselIndexChanged { get; set; }

    [Inject]
    private IStringLocalizer<Global> _L { get; set; }

    int _currentSlideIndex { get; set; }

    private async Task HandleSelectedIndexChanged(int index)
    {
        // The index is stored before the parent is notified, so it is already current while the
        // callback runs.
        _currentSlideIndex = index;
        await OnCarouselIndexChanged.InvokeAsync(index);
    }
}
