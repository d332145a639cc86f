/*
 * Base of the chat widgets: the chat panel with its edit box, tab text and server-text background,
 * the selection, focus, hide and multiline flags the widget drives each frame, and the chat
 * channels it reads. Sending takes the edit box's text to the channels and clears the box.
 */
using UnityEngine;

public class ChatWidget : MonoBehaviour, ControllerBase
{
	public UIPanel panel;
	public UIInput editText;
	public UILabel tabText;
	public UIWidget serverTextBackground;

	protected bool _chatSelected;
	protected bool _forceFocusQueued;
	protected bool _hideQueued;
	protected bool _multilineMode;
	protected float _maxMessageAge;

	internal ChatChannels chatSystem = new ChatChannels();

	public virtual void OnDependenciesInjected()
	{
	}

	protected virtual bool IsEditVisible()
	{
		return true;
	}

	protected virtual bool ShouldShowTabPrefix()
	{
		return IsEditVisible();
	}

	internal virtual int ServerStyle(EntryList style)
	{
		return style.entries.Count;
	}

	protected virtual void ProcessEditText()
	{
		if (editText.value.Length > 0)
		{
			chatSystem.Send(editText.value);
			editText.value = string.Empty;
		}
	}

	protected virtual void Update()
	{
		if (IsEditVisible() && Input.GetKeyDown(KeyCode.Return))
		{
			ProcessEditText();
		}
	}
}
