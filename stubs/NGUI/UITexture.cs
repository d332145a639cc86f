/*
 * Stands in for NGUI's UITexture: a widget drawing a whole texture; it holds what UIWidget holds.
 */
public class UITexture : UIWidget
{
}
