/// <summary>
/// GUI input actions Show, Hide and Toggle, numbered 0 to 2.
/// </summary>
public enum GuiInputType
{
    Show,
    Hide,
    Toggle
}
