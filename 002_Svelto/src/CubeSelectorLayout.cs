/*
 * Builds a grid of cube buttons for the cube types that are active, owned and in the current
 * category. ShowCubeSelector and category messages rebuild it, and Update rebuilds it when the
 * screen size changes. Each rebuild destroys the old buttons and clones the hidden template widget
 * once per cube. One frame later, the slider panel is resized to fit the number of rows.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Svelto.Context;
using Svelto.IoC;
using Svelto.Communication.SignalChain;

public sealed class CubeSelectorLayout : MonoBehaviour, IChainListener {
	
	public GameObject cubeWidget;
	public GameObject panel;
	public UISlider slider;
	public UIToggleButtonGroup toggleButtonGroup;
	public Vector2 cubeWidgetSize;
	public float rightBorder;
	public float leftBorder;
	public float spacing;
	public Vector3 spriteScale;

	Vector2 screenSize;

	UISliderPanelMover sliderPanelMover;
	UIPanel panelClip;
	UICubeCategoryButton[] categoryButtons;

	[Inject]
	internal ICubeCatalog CubeCatalog { private get; set; }
	
	[Inject]
	internal IGarageSlotStore OwnedCubes { private get; set; }
	
	[Inject]
	internal GameObjectFactory GameObjectFactory { private get; set; }
	
	[Inject]
	internal MonoBehaviourFactory MonoBehaviourFactory { private get; set; }

	[Inject]
	internal CategoryHolder CategoryState { private get; set; }


	public void Listen<T>(T message){
		if (message is CubeCategory )
		{
			// A generic T cannot be cast straight to the enum, so the value goes through
			// Convert.ToInt32; the stored category then drives the rebuild.
			this.CategoryState.Category = (CubeCategory)Convert.ToInt32(message);
			this.CreateSelectionButtons();
		}
	}

	void Start () {
		// The template stays inactive under the panel; AddButton clones it and RemoveOldButtons
		// skips it.
		this.cubeWidget.SetActive (false);
		this.sliderPanelMover = this.panel.GetComponent<UISliderPanelMover> ();
		this.panelClip = this.panel.GetComponent<UIPanel>();
	}
	
	public void ShowCubeSelector (){
		this.CreateSelectionButtons ();
		TryActivateCurrentCategory();
	}

	void CreateSelectionButtons (){

		this.RemoveOldButtons ();

		int numberColumnsInWidgetGrid = this.GetNumberColumns();

		// The column starts at -1 so the first increment puts the first button in column 0; rows
		// count downward into negative numbers.
		int currentColumn = -1;
		int currentRow = 0;
		// Worked example: width 1000, borders of 50 each and 3 columns of 200 give spacing
		// (900-600)/4 = 75 and startingX (900-825)/2 = 37.5.
		float effSpacing = (Screen.width - leftBorder - rightBorder - numberColumnsInWidgetGrid * cubeWidgetSize.x) / (numberColumnsInWidgetGrid + 1);
		var startingX = (Screen.width - leftBorder - rightBorder - numberColumnsInWidgetGrid * (cubeWidgetSize.x + effSpacing))  / 2;
		
		foreach(var cubeTypeID in this.CubeCatalog.cubeKeys){
			if(this.CubeCatalog.CubeTypeDataOf(cubeTypeID).active){
				if(OwnedCubes.HasCube(cubeTypeID))
				{
					if(this.CubeCatalog.CubeTypeDataOf(cubeTypeID).cubeData.category == this.CategoryState.Category)
					{
						currentColumn++;
						// With zero columns every button wraps here, so each one goes to column 0
						// of a new row.
						if(currentColumn == numberColumnsInWidgetGrid)
						{
							currentColumn = 0;
							currentRow--;
						}
						
						var buttonPosition = new Vector2(currentColumn * (cubeWidgetSize.x + effSpacing) + startingX, currentRow * (cubeWidgetSize.y + effSpacing));
						
						this.AddButton(buttonPosition, cubeTypeID);
					}
				}
			}	
		}

		// The coroutine waits one frame before reading the panel's clip region.
		TaskRunner.Instance.Run (this.UpdateSliderSize(currentRow, effSpacing));

		// Stored so Update can detect a resolution change and rebuild.
		screenSize.x = Screen.width;
		screenSize.y = Screen.height;
	}

	IEnumerator UpdateSliderSize(int currentRow, float effSpacing){
		yield return null;
		// Rows are negative, hence Abs. Example: row -3, height 100 and spacing 75 give 525;
		// against a clip height of 400 that becomes 525+100-400 = 225.
		var sliderSize = Mathf.Abs(currentRow) * (cubeWidgetSize.y + effSpacing);
		if(sliderSize > this.panelClip.finalClipRegion.w)
		{
			sliderSize+= cubeWidgetSize.y - this.panelClip.finalClipRegion.w ;
		}
		this.sliderPanelMover.panelSize.y = sliderSize;
		this.slider.ForceUpdate();
	}

	int GetNumberColumns(){
		float effectiveWidth = Screen.width - leftBorder - rightBorder;
		// Uses the fixed spacing, not the computed one. Example: width 900 with 200-wide widgets
		// and spacing 50 gives 3.6, floored to 3.
		int numberColumns = (int)Mathf.Floor(effectiveWidth / (cubeWidgetSize.x + spacing));
		return numberColumns;
	}

	void AddButton(Vector2 position, CubeTypeID cubeTypeID)
	{
		var newWigetLocalPosition = new Vector3(position.x,position.y,0);
		
		var newWidget = this.GameObjectFactory.Build(cubeWidget);
		newWidget.transform.parent = this.panel.transform;
		// The scale is reset to one after reparenting under the panel.
		newWidget.transform.localScale = Vector3.one;
		newWidget.transform.localPosition = newWigetLocalPosition;
		
		var cubeTypeData = this.CubeCatalog.CubeTypeDataOf(cubeTypeID);
		
		newWidget.name = cubeTypeData.name;

		newWidget.SetActive(true);

		var newWidgetComponent  = newWidget.GetComponent<SelectorCubeButton>();
		if(newWidgetComponent!=null){
			newWidgetComponent.type = cubeTypeID;
			
			newWidgetComponent.nameLabel.text = cubeTypeData.name;
			
			uint ownedCubeCount = 0;
			// Without the HasCube check passing, the label shows 0.
			if(this.OwnedCubes.HasCube(cubeTypeID))
			   ownedCubeCount = this.OwnedCubes.GetCubeCount(cubeTypeID);
			newWidgetComponent.numberOwnesLabel.text = ownedCubeCount.ToString();
			var spriteName = cubeTypeData.spriteName;
			
			newWidgetComponent.cubeSprite.spriteName = spriteName;
			// The sprite is first sized to its pixels, then stretched by spriteScale in x and y
			// only.
			newWidgetComponent.cubeSprite.MakePixelPerfect();

			var correctScale = newWidgetComponent.cubeSprite.transform.localScale;
			
			correctScale.x *= spriteScale.x;
			correctScale.y *= spriteScale.y;

			newWidgetComponent.cubeSprite.transform.localScale = correctScale;
			
			// The factory adds the command to buttonRoot, and the command is then told which cube
			// type the button selects.
			var setCubeTypeCommand = MonoBehaviourFactory.Build<SetCurrentCubeTypeCommand>(()=> newWidgetComponent.buttonRoot.AddComponent<SetCurrentCubeTypeCommand>());
			
			setCubeTypeCommand.cube = cubeTypeID;
		}
	}

	void RemoveOldButtons(){
		// Destroy takes effect at the end of the frame, so the loop still visits every child.
		foreach (Transform child in panel.transform) {
			if (child.gameObject != cubeWidget) {
				Destroy (child.gameObject);
			}
		}
	}

	void TryActivateCurrentCategory(){
		if (categoryButtons == null) {
			// The category buttons are looked up once and cached for later calls.
			categoryButtons = toggleButtonGroup.GetComponentsInChildren<UICubeCategoryButton>();
		}
		for (int i = 0; i < categoryButtons.Length; i++) {
			if (categoryButtons[i].cubeCategory == CategoryState.Category)
			{
				var otherToggleBroadcaster = categoryButtons[i].GetComponent<UIToggleButtonBroadcaster>();

				// Simulates a click on the first matching category button so the toggle group
				// shows it as selected.
				otherToggleBroadcaster.OnClick();
				break;
			}
		}
	}

	void Update(){
		if (screenSize.x != Screen.width || screenSize.y != Screen.height) {
			this.CreateSelectionButtons();
		}
	}

}
