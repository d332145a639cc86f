/// <summary>
/// Holds the display and shop data of one item. The constructor routes every value through a
/// setter. Id, level, title, subtitle, description, cost and duration have only private setters, so
/// they are fixed once the item is built. Enabled, icon name, tooltip and category can still be
/// changed through public setters.
/// </summary>
internal sealed class ItemInfo {
    private uint id;
    private uint level;
    private string title;
    private string subtitle;
    private string description;
    private uint cost;
    private uint duration;
    private bool enabled;
    private string iconName;
    private string tooltip;
    private string category;
    /// <summary>
    /// Arguments are stored as given. Strings may be null, and the uint fields cannot go negative,
    /// but no range is checked.
    /// </summary>
    public ItemInfo(uint id, uint level, string title, string subtitle, string description, uint cost, uint duration, bool enabled, string iconName, string tooltip, string category) {
        SetId(id);
        SetLevel(level);
        SetTitle(title);
        SetSubtitle(subtitle);
        SetDescription(description);
        SetCost(cost);
        SetDuration(duration);
        SetEnabled(enabled);
        SetIconName(iconName);
        SetTooltip(tooltip);
        SetCategory(category);
    }
    private void SetId(uint value) {
        id = value;
    }
    public uint GetId() {
        return id;
    }
    private void SetLevel(uint value) {
        level = value;
    }
    public uint GetLevel() {
        return level;
    }
    private void SetTitle(string value) {
        title = value;
    }
    public string GetTitle() {
        return title;
    }
    private void SetSubtitle(string value) {
        subtitle = value;
    }
    public string GetSubtitle() {
        return subtitle;
    }
    private void SetDescription(string value) {
        description = value;
    }
    public string GetDescription() {
        return description;
    }
    private void SetCost(uint value) {
        cost = value;
    }
    public uint GetCost() {
        return cost;
    }
    private void SetDuration(uint value) {
        duration = value;
    }
    public uint GetDuration() {
        return duration;
    }
    /// <summary>
    /// From here down the setters are public, so callers may toggle availability or swap the icon,
    /// tooltip and category of an existing item; each call overwrites the old value.
    /// </summary>
    public void SetEnabled(bool value) {
        enabled = value;
    }
    public bool IsEnabled() {
        return enabled;
    }
    public void SetIconName(string value) {
        iconName = value;
    }
    public string GetIconName() {
        return iconName;
    }
    public void SetTooltip(string value) {
        tooltip = value;
    }
    public string GetTooltip() {
        return tooltip;
    }
    public void SetCategory(string value) {
        category = value;
    }
    public string GetCategory() {
        return category;
    }
}
