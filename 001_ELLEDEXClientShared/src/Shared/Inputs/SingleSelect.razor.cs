/*
 * Renders a single-choice picker over Data, reading each row's text from a property of T named by
 * TextField through reflection. On wider screens it shows a MudSelect dropdown. On small screens
 * it shows a tappable label with the current text, which opens SingleSelectDialog full screen.
 * Both paths end in SetValue, which stores the pick and then raises ValueChanged and
 * OnSelectChange. Show hands Data and the field names to the dialog as parameters, and the dialog
 * returns the clicked row, which Show casts back to T. When ChildContent is given, only that
 * content is rendered and neither picker appears.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using ELLEDEX.Client.Shared.Resources;

namespace ELLEDEX.Client.Shared.Shared.Inputs;

public class SingleSelect<T> : ComponentBase {
    /// <summary>
    /// SVG path markup passed to MudIcon as its Icon value, drawn beside the current text on small
    /// screens.
    /// </summary>
    private const string DropDownIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8.71 11.71l2.59 2.59c.39.39 1.02.39 1.41 0l2.59-2.59c.63-.63.18-1.71-.71-1.71H9.41c-.89 0-1.33 1.08-.7 1.71z\"/>";

    [Inject]
    IDialogService Dialog { get; set; }

    [Inject]
    IStringLocalizer<Global> _L { get; set; }

    /// <summary>
    /// Names a public property of T whose ToString value is the text shown for a row. It must be
    /// set before rendering any non-null row, since a null name makes Type.GetProperty throw.
    /// </summary>
    [Parameter]
    public string TextField { get; set; }

    [Parameter]
    public string ValueField { get; set; }

    [Parameter]
    public string IconField { get; set; }

    [Parameter]
    public string Label { get; set; }

    [Parameter]
    public T Value { get; set; }

    [Parameter]
    public EventCallback<T> ValueChanged { get; set; }

    [Parameter]
    public Action<T> OnSelectChange { get; set; }

    [Parameter]
    public IEnumerable<T> Data { get; set; } = new List<T>();

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Looks the property up on T by name on every call. An unknown name or a null property value
    /// gives null, so nothing is rendered for that row.
    /// </summary>
    private string GetText(T row)
    {
        // Returning early covers a null Value, such as when Data was empty at initialization.
        if (row is null)
            return null;

        return typeof(T).GetProperty(TextField)?.GetValue(row)?.ToString();
    }

    private string GetValue(T row)
    {
        return typeof(T).GetProperty(ValueField)?.GetValue(row)?.ToString();
    }

    private string? GetIcon(T row)
    {
        if (IconField is null)
            return null;

        return typeof(T).GetProperty(IconField)?.GetValue(row)?.ToString();
    }

    /// <summary>
    /// Replaces any Value passed in by the parent with the first row of Data, or default(T) when
    /// Data is empty. OnInitialized runs once per component instance.
    /// </summary>
    protected override void OnInitialized() {
        Value = Data.FirstOrDefault();
    }

    /// <summary>
    /// Opens the picker dialog, waits for it to close, and applies the chosen row only when the
    /// dialog was not cancelled.
    /// </summary>
    public async Task Show() {

        var parameters = new DialogParameters()
        {
            { "Data", Data },
            { "TextField", TextField},
            { "ValueField", ValueField},
            { "IconField", IconField }
        };

        // BackdropClick false keeps a tap outside the dialog from closing it. FullScreen fills the
        // small screen this path is shown on.
        var options = new DialogOptions() { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false, FullScreen = true, CloseButton = true };

        // Label becomes the dialog title, and the awaited Result completes when the dialog closes.
        var result = await Dialog.Show<SingleSelectDialog<T>>(Label, parameters, options).Result;

        if (!result.Canceled) {
            // result.Data is the row that SingleSelectDialog passes to DialogResult.Ok, so the
            // cast back to T matches.
            await SetValue((T)result.Data);
        }
    }

    /// <summary>
    /// Reports a pick from the dialog or the dropdown. Value is assigned before the callbacks so
    /// the label shows the new text on the next render. ValueChanged runs before OnSelectChange.
    /// </summary>
    private async Task SetValue(T value) {
        Value = value;
        await ValueChanged.InvokeAsync(Value);
        OnSelectChange?.Invoke(Value);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        // Custom content replaces both pickers entirely, and the dropdown and tap target are then
        // not built.
        if (ChildContent != null) {
            builder.AddContent(0, ChildContent);
            return;
        }

        // Invert false hides this dropdown at small and smaller breakpoints, so it shows only on
        // wider screens.
        builder.OpenComponent<MudHidden>(1);
        builder.AddAttribute(2, "Breakpoint", Breakpoint.SmAndDown);
        builder.AddAttribute(3, "Invert", false);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(selectBuilder => {
            selectBuilder.OpenComponent<MudSelect<T>>(5);
            selectBuilder.AddAttribute(6, "Label", Label);
            selectBuilder.AddAttribute(7, "Variant", Variant.Outlined);
            // A pick in the dropdown is reported as the dialog reports it.
            selectBuilder.AddAttribute(44, "Value", Value);
            selectBuilder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<T>(this, SetValue));
            selectBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(itemsBuilder => {
                // Adds one MudSelectItem per row, valued by the row itself, so the select raises a
                // T rather than its text.
                foreach (var row in Data) {
                    itemsBuilder.OpenComponent<MudSelectItem<T>>(9);
                    itemsBuilder.AddAttribute(10, "Value", row);
                    itemsBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(textBuilder => {
                        textBuilder.AddContent(12, GetText(row));
                    }));
                    itemsBuilder.CloseComponent();
                }
            }));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n    ");
        // Invert true shows this block only at small and smaller breakpoints, giving the
        // tap-to-open version.
        builder.OpenComponent<MudHidden>(14);
        builder.AddAttribute(15, "Breakpoint", Breakpoint.SmAndDown);
        builder.AddAttribute(16, "Invert", true);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(mobileBuilder => {
            mobileBuilder.OpenElement(18, "div");
            // A click anywhere in the block opens the dialog through Show.
            mobileBuilder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Show));
            mobileBuilder.OpenElement(20, "div");
            mobileBuilder.AddAttribute(21, "style", "position: relative;");
            mobileBuilder.OpenElement(22, "div");
            // The 80px right margin leaves room for the absolutely placed 80px value box, so the
            // label does not run under it.
            mobileBuilder.AddAttribute(23, "style", "margin-right:80px;");
            mobileBuilder.OpenComponent<MudText>(24);
            mobileBuilder.AddAttribute(25, "Typo", Typo.h6);
            mobileBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(labelBuilder => {
                labelBuilder.OpenElement(27, "b");
                labelBuilder.AddContent(28, Label);
                labelBuilder.CloseElement();
            }));
            mobileBuilder.CloseComponent();
            mobileBuilder.CloseElement();
            mobileBuilder.AddMarkupContent(29, "\r\n                ");
            mobileBuilder.OpenElement(30, "div");
            // Pinned to the top-right corner, then centered vertically by top 50% combined with
            // translateY(-50%).
            mobileBuilder.AddAttribute(31, "style", "margin-right:0px; width: 80px; position: absolute;top: 0;right: 0px; top: 50%; -ms-transform: translateY(-50%); transform: translateY(-50%);");
            mobileBuilder.OpenComponent<MudStack>(32);
            mobileBuilder.AddAttribute(33, "Row", true);
            mobileBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(stackBuilder => {
                stackBuilder.OpenComponent<MudText>(35);
                stackBuilder.AddAttribute(36, "Typo", Typo.h6);
                stackBuilder.AddAttribute(37, "Color", Color.Primary);
                stackBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(valueBuilder => {
                    // Shows the text of the current Value, or nothing while Value is null.
                    valueBuilder.AddContent(39, GetText(Value));
                }));
                stackBuilder.CloseComponent();
                stackBuilder.AddContent(40, " ");
                stackBuilder.OpenComponent<MudIcon>(41);
                stackBuilder.AddAttribute(42, "Icon", DropDownIcon);
                stackBuilder.AddAttribute(43, "Color", Color.Primary);
                stackBuilder.CloseComponent();
            }));
            mobileBuilder.CloseComponent();
            mobileBuilder.CloseElement();
            mobileBuilder.CloseElement();
            mobileBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
