/*
 * Tints every matching material of this block red while the block is unconnected, colliding or
 * wrongly placed, and restores the saved colors once all three clear. Each setter stores its flag
 * and calls RefreshColor, which rewrites materials only when the error state actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class CubeColorUpdater : MonoBehaviour
{
	private void Awake()
	{
		Renderer[] componentsInChildren = base.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			foreach (Material material in renderer.materials)
			{
				if (material.HasProperty(StringDecoder.GetString(-62500024)))
				{
					// _materials and _originalColors are filled together, so one index refers to
					// the same material in both.
					this._materials.Add(material);
					this._originalColors.Add(material.GetColor(StringDecoder.GetString(-62500024)));
				}
			}
		}
	}

	private bool ShouldShowError()
	{
		return !this._isConnected || this._isColliding || this._isWrongPlaced;
	}

	private void RefreshColor()
	{
		if (this._isShowingError != this.ShouldShowError())
		{
			this._isShowingError = !this._isShowingError;
			for (int i = 0; i < this._materials.Count; i++)
			{
				Color value = (!this._isShowingError) ? this._originalColors[i] : Color.red;
				this._materials[i].SetColor(StringDecoder.GetString(-62500024), value);
			}
		}
	}

	public bool isConnected
	{
		set
		{
			this._isConnected = value;
			this.RefreshColor();
		}
	}

	public bool isColliding
	{
		set
		{
			this._isColliding = value;
			this.RefreshColor();
		}
	}

	public bool isWrongPlaced
	{
		set
		{
			this._isWrongPlaced = value;
			this.RefreshColor();
		}
	}

	private bool _isColliding;

	private bool _isWrongPlaced;

	private bool _isShowingError;

	private List<Material> _materials = new List<Material>();

	private List<Color> _originalColors = new List<Color>();

	/// <summary>
	/// Starts true so a new block shows no error until it is reported disconnected.
	/// </summary>
	private bool _isConnected = true;
}
