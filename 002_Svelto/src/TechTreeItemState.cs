/*
 * Fills one state prefab's sprite and labels from its owning cube button each time the prefab is
 * enabled.
 */
using UnityEngine;

public class TechTreeItemState : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite cubeSprite;
	public UILabel buttonLabel;
	public UILabel premiumCountdown;
	public UILabel techPointsTierView;

	/// <summary>
	/// Static, so the tier label's text from the first instance that has one becomes the prefix for
	/// every later instance.
	/// </summary>
	private static string defaultTechPointsTierText = null;
	private TechTreeCubeButton _techTreeItem;

	public TechTreeCubeButton techTreeItem
	{
		get { return _techTreeItem; }
		set { _techTreeItem = value; }
	}

	private void Awake()
	{
		// Awake runs before OnEnable, so the text is captured before OnEnable overwrites it.
		if (techPointsTierView != null && defaultTechPointsTierText == null)
		{
			defaultTechPointsTierText = techPointsTierView.text;
		}
	}

	private void OnEnable()
	{
		// Requires techTreeItem to be assigned before the object is enabled, as ApplyState does.
		cubeSprite.spriteName = techTreeItem.cubeSpriteName;
		nameLabel.text = techTreeItem.cubeName;
		
		if (buttonLabel != null)
		{
			buttonLabel.text = techTreeItem.buttonLabelText;
		}


		if (techPointsTierView != null)
		{
			techPointsTierView.text = defaultTechPointsTierText + techTreeItem.techPointsTier;
		}
	}
}
