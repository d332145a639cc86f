/*
 * Orders GA_Event items before all others, and within each group sorts by AddTime from latest to
 * earliest. For example, AddTime 5 sorts before 3, and equal times compare as 0.
 */
using System.Collections.Generic;
using GA_Submit;

internal sealed class ItemComparer : IComparer<Item>
{
    public int Compare(Item first, Item second)
    {
        if (first.Type != CategoryType.GA_Event && second.Type == CategoryType.GA_Event)
        {
            return 1;
        }
        if (second.Type != CategoryType.GA_Event && first.Type == CategoryType.GA_Event)
        {
            return -1;
        }
        float addTime = first.AddTime;
        float addTime2 = second.AddTime;
        if (addTime < addTime2)
        {
            return 1;
        }
        if (addTime == addTime2)
        {
            return 0;
        }
        return -1;
    }
}
