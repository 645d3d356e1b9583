/*
 * Shows the weekly price-reveal count as a MudPaper strip that starts hidden. Callers pass quota
 * values to UpdatePriceRevealBarVisibility. It hides the bar when the site is public or unknown.
 * When the count has changed or is zero, it stores the count, works out the remaining percentage
 * and starts a two-second flash. At render time the percentage picks the background class, and the
 * flash flag adds a highlight class.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace ELLEDEX.Client.Shared.Shared;

public class PriceRevealBar : ComponentBase
{
	[Inject]
	private IStringLocalizer<Resources.Global> _L { get; set; } = null!;

	[Parameter]
	public int? RemainingReveals { get; set; } = null;

	int? _remainingPercentage { get; set; } = null;

	bool _flash { get; set; } = false;

	public bool Hide { get; set; } = true;

	/// <summary>
	/// A count of 1 gives "Reveal", while 0 or 3 gives "Reveals"; a null count prints nothing
	/// before " Price Reveal".
	/// </summary>
	public string GetPriceRevealTextRemaining() => $"{RemainingReveals} Price {(RemainingReveals > 1 ? "Reveals" : RemainingReveals == 0 ? "Reveals" : "Reveal")} remaining this week";

	public async Task HandleFlashing()
	{
		Hide = false;
		_flash = true;
		await InvokeAsync(StateHasChanged);
		// The bar is re-rendered once with the flash class and again after two seconds without it.
		await Task.Delay(2000);
		_flash = false;
		await InvokeAsync(StateHasChanged);
	}

	string GetStyle(bool flash)
	{
		// A null percentage fails both comparisons, so it gets the normal background.
		string msg =
			(_remainingPercentage <= 10) ? "price-reveal-10-background" :
			(_remainingPercentage <= 50) ? "price-reveal-50-background" :
			"price-reveal-normal-background";
		msg += " d-flex align-center justify-center mud-width-full";
		if (flash)
		{
			msg += " flash-bg";
		}
		return msg;
	}
	public void UpdatePriceRevealBarVisibility(bool? isPublicSite, int? quotaRemaining, int? quotaUsed)
	{
		// While the bar is hidden, a null quota leaves it untouched.
		if (Hide && quotaRemaining == null)
			return;
		if (isPublicSite == null || isPublicSite == true)
		{
			Hide = true;
			StateHasChanged();
			return;
		}
		Hide = false;
		if (quotaRemaining != null && quotaUsed != null)
		{
			// A zero count flashes again even when it has not changed.
			if (RemainingReveals != quotaRemaining || RemainingReveals == 0)
			{
				RemainingReveals = quotaRemaining;
				_remainingPercentage = GetPercentage(quotaRemaining.Value, quotaUsed.Value);
				HandleFlashing();
			}
		}
	}

	static int GetPercentage(int quotaRemaining, int quotaUsed)
	{
		// With 3 remaining and 7 used, the result is 30, which selects the 50 background;
		// fractions are truncated.
		return (int)((double)quotaRemaining / (quotaRemaining + quotaUsed) * 100);
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (Hide == false)
		{
			// The two branches use separate sequence numbers, so the renderer treats them as
			// different frames.
			if (_flash == true)
			{
				builder.OpenComponent<MudPaper>(0);
				builder.AddAttribute(1, "Class", GetStyle(true));
				builder.AddAttribute(2, "Elevation", 0);
				builder.AddAttribute(3, "Square", true);
				builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, GetPriceRevealTextRemaining())));
				builder.CloseComponent();
			}
			else
			{
				builder.OpenComponent<MudPaper>(6);
				builder.AddAttribute(7, "Class", GetStyle(false));
				builder.AddAttribute(8, "Elevation", 0);
				builder.AddAttribute(9, "Square", true);
				builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, GetPriceRevealTextRemaining())));
				builder.CloseComponent();
			}
		}
	}
}
