/*
 * Draws a row of tier bars across the screen, one per tier value, each with its tier number, and
 * colours the robot's current tier. When tier data arrives, the hidden template sprite and label
 * are cloned once per tier and laid out. The tier callback only recolours. Update lays the row out
 * again whenever the screen size differs from the one stored by the last layout.
 */
using UnityEngine;
using System.Collections.Generic;
using Svelto.IoC;

public sealed class HUDRobotTierGauge : MonoBehaviour
{
    public UISprite tierMarkerSprite = null;
    public UILabel tierValueLabel = null;

    public int tierSpriteHeight = 8;
    public int leftBorder = 24;
    public int rightBorder = 24;
    public int gap = 1;
    public int endTierNumberNudge = -4;
    public Color inactiveTierColor = Color.white;
    public Color activeTierColor = Color.blue;

	private List<float> tiers;
    private int screenSizeX;
    private int screenSizeY;
    /// <summary>
    /// Compared with each 1-based tier number in UpdateColors; the default of 1 lights the first
    /// bar until a tier arrives.
    /// </summary>
    private float activeTier = 1f;
    private List<UISprite> sprites = new List<UISprite>();
    private List<UILabel> labels = new List<UILabel>();

    private ITierData _tierData;
    private IRobotTier _robotTier;

    [Inject]
    public ITierData tierData {private get {return _tierData;} set {_tierData = value;}}
    [Inject]
    public IRobotTier robotTier {private get {return _robotTier;} set { _robotTier = value;}}
	
    void Start ()
    {
        tierData.OnTierDataLoaded((values, players) =>
            {
                tiers = values;
                SpawnVisuals();
                ResizeVisuals();
            }); 
        robotTier.OnRobotTierChanged(OnRobotTierChanged);
	}

    void OnDestroy()
    {
        if (robotTier != null)
        {
            robotTier.UnregisterOnRobotTierChanged(OnRobotTierChanged);
        }
    }

    void OnRobotTierChanged(uint f)
    {
        activeTier = f;  
        UpdateColors();
    }

    void Update()
    {
        // This stays null until tier data has arrived, and until then there are no clones to lay
        // out.
        if (tiers != null)
        {
            if (screenSizeX != Screen.width || screenSizeY != Screen.height)
            {
                ResizeVisuals();
            }
        }
    }

    void SpawnVisuals()
    {
        for (int i = 0; i < tiers.Count; i++)
        {
            GameObject spriteObject = (GameObject)GameObject.Instantiate(tierMarkerSprite.gameObject);
            UISprite tierSprite = spriteObject.GetComponent<UISprite>();
            tierSprite.transform.parent = tierMarkerSprite.transform.parent;
            tierSprite.transform.localScale = Vector3.one;
            sprites.Add(tierSprite);
            GameObject textObject = (GameObject)GameObject.Instantiate(tierValueLabel.gameObject);
            UILabel tierLabel = textObject.GetComponent<UILabel>();
            tierLabel.transform.parent = tierValueLabel.transform.parent;
            tierLabel.transform.localScale = tierValueLabel.transform.localScale;
            tierLabel.text = (i + 1).ToString();
            labels.Add(tierLabel);
            
        }
        // The templates only supply look and position, so they are hidden once they have been
        // cloned.
        tierMarkerSprite.gameObject.SetActive(false);
        tierValueLabel.gameObject.SetActive(false);
    }

    void ResizeVisuals()
    {
        int totalSpanningWidth = Screen.width - leftBorder - rightBorder;
        int tierOffset;
        // The division happens on integers before the result becomes a float. A 1000-pixel screen
        // with 24-pixel borders and 5 tiers gives 952 / 5 = 190, leaving 2 pixels unused.
        float tierWidth = totalSpanningWidth / tiers.Count;
        Vector3 tierPosition = tierMarkerSprite.transform.localPosition;

        for (tierOffset = 0; tierOffset < tiers.Count; tierOffset++)
        {
            UISprite tierSprite = sprites[tierOffset];
            tierSprite.transform.localPosition = tierPosition;
            // Each bar is one gap narrower than its slot, for example 189 pixels in a 190 slot
            // with a gap of 1, which leaves the space between bars.
            tierSprite.SetDimensions((int)(tierWidth - gap), tierSpriteHeight);
            tierPosition.x += tierWidth;

            UILabel label = labels[tierOffset];
            Vector3 labelPosition = tierValueLabel.transform.localPosition;
            // The position has already moved to the bar's right end, so the number sits at that
            // end shifted by the nudge, 4 pixels to the left by default.
            labelPosition.x = tierPosition.x + endTierNumberNudge;
            label.transform.localPosition = labelPosition;

            tierPosition.x += gap;
        }
        UpdateColors();

        screenSizeX = Screen.width;
        screenSizeY = Screen.height;
    }

    void UpdateColors()
    {
        for (int i = 0; i < sprites.Count; i++)
        {
            if (i + 1 == activeTier)
            {
                sprites[i].color = activeTierColor;
                labels[i].color = activeTierColor;
            }
            else
            {
                sprites[i].color = inactiveTierColor;
                labels[i].color = inactiveTierColor;
            }
        }
    }
}
