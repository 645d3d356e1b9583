namespace ELLEDEX.Client.Shared.Components;

/// <summary>
/// The drop-down menus of the web navigation bar.
/// </summary>
public enum Menu
{
	About
}
