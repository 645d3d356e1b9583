/*
 * Lists the rows of Data inside a MudDialog as a scrollable MudList and closes the dialog with the
 * clicked row as its result, which SingleSelect.Show reads back. The text, list value and icon of
 * each row come from properties of T named by TextField, ValueField and IconField, read by
 * reflection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using ELLEDEX.Client.Shared.Resources;

namespace ELLEDEX.Client.Shared.Shared.Inputs;

public class SingleSelectDialog<T> : ComponentBase {
    [Inject]
    IStringLocalizer<Global> _L { get; set; }

    [Parameter]
    public string TextField { get; set; }

    [Parameter]
    public string ValueField { get; set; }

    [Parameter]
    public string IconField { get; set; }

    [CascadingParameter]
    MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public IEnumerable<T> Data { get; set; } = new List<T>();

    private string GetText(T row)
    {
        // An unknown property name or a null property value gives null text, so that row renders
        // as an empty item.
        return typeof(T).GetProperty(TextField)?.GetValue(row)?.ToString();
    }

    private string GetValue(T row)
    {
        // This string becomes the MudListItem value, while the row object itself is what the
        // dialog returns.
        return typeof(T).GetProperty(ValueField)?.GetValue(row)?.ToString();
    }

    private string? GetIcon(T row)
    {
        // Without IconField, every item gets a null Icon.
        if (IconField is null)
            return null;

        return typeof(T).GetProperty(IconField)?.GetValue(row)?.ToString();
    }

    private void OnClick(T row) {
        // The Ok result makes Canceled false for the caller and carries the row in its Data.
        MudDialog.Close(DialogResult.Ok(row));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(contentBuilder => {
            contentBuilder.OpenComponent<MudContainer>(2);
            // Caps the list at 600px and scrolls beyond that for long Data.
            contentBuilder.AddAttribute(3, "Style", "max-height: 600px; overflow-y: scroll");
            contentBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(containerBuilder => {
                containerBuilder.OpenComponent<MudList<string>>(5);
                containerBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(listBuilder => {
                    foreach (var row in Data) {
                        listBuilder.OpenComponent<MudListItem<string>>(8);
                        listBuilder.AddAttribute(9, "Icon", GetIcon(row));
                        listBuilder.AddAttribute(10, "Value", (object)GetValue(row));
                        // Each lambda captures its own row, because the foreach variable is new on
                        // every pass, so a click reports the row that was tapped.
                        listBuilder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick(row)));
                        listBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(textBuilder => {
                            textBuilder.AddContent(13, GetText(row));
                        }));
                        listBuilder.CloseComponent();
                    }
                }));
                containerBuilder.CloseComponent();
            }));
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
