using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fabric;

using Svelto.IoC;
using Svelto.Communication.SignalChain;

public class CubeDepotLayout : MonoBehaviour, IChainListener
{
    //Inject
    [Inject] internal ICubeCatalog CubeCatalog { private get; set; }
    [Inject] internal IGarageSlotStore OwnedCubes { private get; set; }
    [Inject] internal ICubeDepotData DepotData { private get; set; }
    
    [Inject] internal Svelto.Context.GameObjectFactory WidgetFactory { private get; set; }
        
    [Inject] internal IUnlockedCubesData UnlockedCubes { private get; set; }
    [Inject] internal CategoryHolder CategorySelection { private get; set; }
    
    //Components
    public GameObject cubeWidget;           //viewable item of every cube in the depot
    public GameObject panel;                //viewpoint that has gizmos enabled so you know where to place items, used to know how big to make slider panel
    public UISlider slider;                 //use to force update slider
    public UIToggleButtonGroup toggleButtonGroup;   //used to select the button of the current category
    
    //Public Stuff
    public Vector2 cubeWidgetSize; 
    public float leftBorder;
    public float rightBorder;
    public float spacing;
    
    //Private Stuff
    private Vector2 cachedScreenSize; //to know if we need to rebuild things if screen size/resolution changes
    
    private UISliderPanelMover panelSlider; //component used to move the panel
    private UIPanel panelPanel;             //component of the panel

    private UICubeCategoryButton[] categoryButtons;
    
    //Svelto Listener
    public void Listen<T>(T message)
    {
        if(message is CubeCategory)
        {
            CategorySelection.Category = (CubeCategory)Convert.ToInt32(message);
            BuildCubeDepot();
        }
        else if(message as Type == typeof(CubeDepotMessage.UpdateMe))
        {
            BuildCubeDepot();
        }
    }
    
	// Use this for initialization
	void Start ()
    {
        cubeWidget.SetActive(false);    //cube widget is only used as a prefab
        
        panelSlider = panel.GetComponent<UISliderPanelMover>();
        panelPanel = panel.GetComponent<UIPanel>();
	}
    
	// Update is called once per frame
	void Update ()
    {
        if(cachedScreenSize.x != Screen.width || cachedScreenSize.y != Screen.height)   //screen size changed
        {
            BuildCubeDepot();   //build cube depot
        }
	}
    
    public void ShowCubeDepot()
    {
        BuildCubeDepot();
        ClickStartingCategoryButton();
    }
    
    //Updates the cube depot UI, rebuilds the cubewidgets to ensure resolution independence
    private void BuildCubeDepot()
    {
        //Cache this resolution to see if there are any changes; cached before the data loads, so
        //that Update does not queue another build every frame meanwhile
        cachedScreenSize.x = Screen.width;
        cachedScreenSize.y = Screen.height;
        DepotData.RunWhenCatalogLoaded = ()=>
        {
            UnlockedCubes.RunWhenUnlockedCubesLoaded = ()=>
            {
                DestroyCubeWidgets();   //kill any existing depot UI elements
                float xOffset;      //in pixels
                int col;
                
                Vector2 itemCoord;
                
                int cols = GetNumberOfColumns();     //figures out the number of columns treat as column length
                col = -1;   //put -1 so we can increase and start at 0
                int row = 0;    //treated as row height, but put 0 because we start at 0
                
                //Magic formula to figure out the xoffset per column
                xOffset = Screen.width - leftBorder - rightBorder - (cols * cubeWidgetSize.x);
                xOffset /= (cols+1);    //add 1 because we have to account for spacing on the left and right borders
                
                //Take this number because we want to center our cube depot
                float borderPlusSpacings = Screen.width - leftBorder - rightBorder - (cols * (cubeWidgetSize.x + xOffset));
                borderPlusSpacings /= 2;
                
                foreach(CubeTypeID cube in CubeCatalog.cubeKeys)
                {
                    if(CubeCatalog.CubeTypeDataOf(cube).active) //take out non-buyable cubes
                    {
                        if (DepotData.IsCubeInDepot(cube) && CubeCatalog.CubeTypeDataOf(cube).cubeData.category == CategorySelection.Category && UnlockedCubes.IsCubeUnlocked(cube))  //only display cubes in depot
                        {
                            col++;  //move along the columns
                            if (col == cols)    //broke out of the column width
                            {
                                col = 0;    //reset to column start
                                row--;     //move down one row
                            }

                            itemCoord = new Vector2(col * (cubeWidgetSize.x + xOffset) + borderPlusSpacings, row * (cubeWidgetSize.y + xOffset));

                            CreateCubeWidget(itemCoord, cube);	//create
                        }
                    }
                }
                
                TaskRunner.Instance.Run(SetPanelScrollArea(row, xOffset));
                return;
            };
            return;
        };
    }

    IEnumerator SetPanelScrollArea(int rows, float spacingY)
    {
        yield return null;
        {
            //Magic formula to determine the scroll area required to allocate all the cubes
            float yOffset = Mathf.Abs(rows) * (cubeWidgetSize.y + spacingY);
            if (yOffset > panelPanel.finalClipRegion.w)
            {
                yOffset += cubeWidgetSize.y - panelPanel.finalClipRegion.w;
            }

            //Note: no way to determine the size of the panel in regards to scroll area at runtime
            panelSlider.panelSize.y = yOffset;  //set the panelsize

            slider.ForceUpdate();   //force update the slider so it adjusts the panel's component
        }
    }

    //Determines the number of columns we can have based on our border and our cube widget width
    private int GetNumberOfColumns()
    {
        float pixAllowed = Screen.width - leftBorder - rightBorder;
        int divisor = (int)Mathf.Floor(pixAllowed/(cubeWidgetSize.x + spacing));
        return divisor;
    }
    
    //Creates a CubeWidget 
    private void CreateCubeWidget(Vector2 position, CubeTypeID type)
    {
        CubeTypeData info = CubeCatalog.CubeTypeDataOf(type);

        Vector3 pos = new Vector3(position.x, position.y, 0);
        
        //instantiate the cube widget
        GameObject widget = WidgetFactory.Build(cubeWidget);
        widget.transform.parent = panel.transform;      //parent it

        widget.transform.localScale = Vector3.one;    //set any existing scale to 1
        widget.transform.localPosition = pos;           //grid layed out positions
        widget.name = info.name;
        
        widget.SetActive(true);
        
        DepotCubeButton depotButton = widget.GetComponent<DepotCubeButton>();

        if (depotButton != null)
        {
            depotButton.type = type;

            depotButton.nameLabel.text = info.name;

            uint numOwned = 0;
            if (this.OwnedCubes.HasCube(type))
            {
                numOwned = this.OwnedCubes.GetCubeCount(type);
            }
            depotButton.numberOwnesLabel.text = numOwned.ToString();

            uint softCurrency = 0;
            if (this.DepotData.IsCubeInDepot(type))
            {
                Balance cubeDepotData2 = this.DepotData.GetDepotData(type);
                softCurrency = cubeDepotData2.softCurrency;
            }
            depotButton.softCurrencyLabel.text = softCurrency.ToString();

            uint hardCurrency = 0;
            if (this.DepotData.IsCubeInDepot(type))
            {
                hardCurrency = this.DepotData.GetDepotData(type).hardCurrency;
            }
            depotButton.hardCurrencyLabel.text = hardCurrency.ToString();

            if (this.DepotData.IsCubeInDepot(type))
            {
                if (this.CubeCatalog.CubeTypeDataOf(type).cubeData.category == CubeCategory.Cosmetic)
                {
                    depotButton.rpButton.SetActive(false);
                    depotButton.sellButton.SetActive(false);
                }
            }

            string name = info.spriteName;
            depotButton.cubeSprite.spriteName = name;
            depotButton.cubeSprite.MakePixelPerfect();
        }
    }
    
    //Destroys all cube depot cube widgets
    private void DestroyCubeWidgets()
    {
        //if existing depot UI cubes then destroy them
        foreach (Transform child in panel.transform)
        {
            if (child.gameObject != cubeWidget) //skip the cube widget
            {
                Destroy(child.gameObject);
            }
        }
    }

    private void ClickStartingCategoryButton()
    {
        // Cache the category buttons
        if (categoryButtons == null)
        {
            categoryButtons = toggleButtonGroup.GetComponentsInChildren<UICubeCategoryButton>();
        }
        for(int i = 0; i < categoryButtons.Length; i++)
        {
            if (categoryButtons[i].cubeCategory == CategorySelection.Category)
            {
                UIToggleButtonBroadcaster toggleBtn = categoryButtons[i].GetComponent<UIToggleButtonBroadcaster>();
                toggleBtn.OnClick();
                break;
            }
        }
    }
}


namespace CubeDepotMessage
{
    public class UpdateMe
    {
        public UpdateMe() { }
    }
}
