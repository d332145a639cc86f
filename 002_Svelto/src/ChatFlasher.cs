/*
 * A chat tab of the HUD chat: shows the channel's name, takes its normal colour (available or
 * disabled), and flashes its colour while a new message waits on the tab with the chat closed.
 */
using UnityEngine;

public class ChatFlasher : MonoBehaviour
{
	public UILabel label;
	public UIWidget background;

	private Color normalColor = Color.gray;
	private bool flashing;

	public void SetLabel(string text)
	{
		if (label != null)
		{
			label.text = text;
		}
	}

	public void SetNormalColor(Color color)
	{
		normalColor = color;
		if (!flashing && background != null)
		{
			background.color = color;
		}
	}

	public void ShouldFlash(bool flash)
	{
		flashing = flash;
		if (!flash && background != null)
		{
			background.color = normalColor;
		}
	}

	private void Update()
	{
		if (flashing && background != null)
		{
			background.color = (int)(Time.time * 2f) % 2 == 0 ? Color.white : normalColor;
		}
	}
}
