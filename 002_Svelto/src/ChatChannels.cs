/*
 * The chat's channels as a chat widget sees them: the widget that shows them, the messages sent,
 * the friend channels open (named by the friend), and the events telling a widget of a new
 * message on a channel or of a channel tab to flash while the chat is closed.
 */
using System;
using System.Collections.Generic;

internal sealed class ChatChannels
{
	public event Action<HUDChatWidget.ChatType> OnNewMessage = delegate { };
	public event Action<HUDChatWidget.ChatType> OnChatFlashBecauseTabWasSelectedForNewMessageButChatIsClosed = delegate { };

	internal readonly List<string> messages = new List<string>();
	internal readonly List<string> friendChannels = new List<string>();
	internal HUDChatWidget.ChatType currentChannel;

	ChatWidget _widget;

	public void nonChatWidgetResetChatWidgetHandler(ChatWidget widget)
	{
		_widget = widget;
	}

	public string GetChatChannelNameFromLabel(int index)
	{
		return index < friendChannels.Count ? friendChannels[index] : string.Empty;
	}

	public int GetNumberOfValidEntries()
	{
		return friendChannels.Count;
	}

	public void Send(string text)
	{
		messages.Add(text);
		if (_widget != null)
		{
			OnNewMessage(currentChannel);
		}
	}
}
