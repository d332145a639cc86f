/*
 * Stands in for NGUI's UILabel: a text widget; it holds its text.
 */
public class UILabel : UIWidget
{
    public string text = "";
}
