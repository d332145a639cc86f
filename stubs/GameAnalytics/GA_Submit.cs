/*
 * Stands in for GameAnalytics' GA_Submit queue items: an item's category and the time it was added.
 */
namespace GA_Submit
{
    public enum CategoryType
    {
        GA_Event
    }

    public sealed class Item
    {
        public CategoryType Type;
        public float AddTime;
    }
}
