/*
 * The views of building a robot that the scene holds under the context, for the host to add to
 * the garage root before EditorContext: the main camera with the build cursor (CubeRaycaster casts
 * from its centre), the cube selector with its layout, cube button template and category tabs
 * (each sliding the category indicator), the player (5 units in front of the chair, facing it)
 * with its cube launcher and the character controls that walk it by the movement axes, the seat
 * chair that the seat prompt measures, and the build grid's size (33 cells a side).
 */
using UnityEngine;
using static SceneObjects;

public static class GarageBuildViews
{
    public static void Add(GameObject root)
    {
        Camera camera = Add<Camera>(root, "Camera");
        camera.gameObject.tag = "MainCamera";
        Add<CubeRaycaster>(camera.gameObject, "Cursor");
        GameObject player = Add<CubeLauncher>(root, "Player").gameObject;
        player.transform.position = new Vector3(0f, 0f, -5f);
        player.AddComponent<CharacterInputWrapper>();
        player.AddComponent<CharacterMotorEx>().speed = 10f;
        player.AddComponent<FPSInputControllerEx>();
        CubeChair chair = Add<CubeChair>(root, "Chair");
        chair.nearDistanceCheck = 1f;
        chair.farDistanceCheck = 3f;
        chair.cosineAngleCheck = 0.9f;
        Add<GridSizeData>(root, "Grid");
        Selector(root);
    }

    static void Selector(GameObject root)
    {
        GameObject selector = Add<CubeSelector>(root, "CubeSelector").gameObject;
        CubeSelectorLayout layout = Add<CubeSelectorLayout>(selector, "Layout");
        layout.cubeWidgetSize = new Vector2(100, 100);
        layout.panel = Add<UIPanel>(layout.gameObject, "Panel").gameObject;
        layout.panel.AddComponent<UISliderPanelMover>();
        layout.slider = Add<UISlider>(layout.gameObject, "Slider");
        SelectorCubeButton widget = Add<SelectorCubeButton>(layout.panel, "Widget");
        widget.nameLabel = Add<UILabel>(widget.gameObject, "Name");
        widget.numberOwnesLabel = Add<UILabel>(widget.gameObject, "Owned");
        widget.cubeSprite = Add<UISprite>(widget.gameObject, "Sprite");
        widget.buttonRoot = widget.gameObject;
        layout.cubeWidget = widget.gameObject;
        layout.toggleButtonGroup = Add<UIToggleButtonGroup>(layout.gameObject, "Tabs");
        GameObject indicator = new GameObject("Indicator");
        indicator.transform.parent = layout.toggleButtonGroup.transform;
        foreach (CubeCategory category in new[] { CubeCategory.Chassis, CubeCategory.Driving, CubeCategory.Hardware })
        {
            UICubeCategoryButton tab = Add<UICubeCategoryButton>(layout.toggleButtonGroup.gameObject, category.ToString());
            tab.cubeCategory = category;
            tab.gameObject.AddComponent<UIToggleButtonBroadcaster>();
            CubeSelectorCategoryButton slide = tab.gameObject.AddComponent<CubeSelectorCategoryButton>();
            slide.categoryType = category;
            slide.cubeSelectorLayout = layout;
            slide.categoryIndicator = indicator;
        }
    }
}
