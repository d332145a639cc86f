/*
 * Stands in for NGUI's UISprite: an image widget naming a sprite of an atlas; it holds the name.
 */
public class UISprite : UIWidget
{
    public string spriteName;
}
