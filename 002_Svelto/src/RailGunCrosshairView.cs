/*
 * Drives a rail-gun crosshair that has two sprite sets, little and big, and switches between them
 * when mRailGunCrosshair's online state changes. The constructor gathers the sprites under each
 * set's transparency parents and moveable parent, storing their local positions as offsets, and
 * hides the big set. Each UpdateCrosshairView call first switches sets if needed, then sets alpha,
 * cell colours and the charge rotation on the current set. UpdateMovables moves the current set's
 * moveable sprites away from their offsets by _accuracy.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class RailGunCrosshairView : IWeaponListener
{
	RailGunCrosshairInfo _railGunCrosshair;
	UISprite[] _idleModeAlphaParent;
	UISprite[] _activeModeAlphaParent;
	/// <summary>
	/// Starts false to match the hidden big set. DoStateChangeIfApplicable toggles only when the
	/// online flag differs from this value.
	/// </summary>
	bool _isInBig = false;
	readonly List<SpriteAnchor> _littleRctMoveable = new List<SpriteAnchor>();
	readonly List<SpriteAnchor> _bigRctMoveable = new List<SpriteAnchor>();
	readonly List<SpriteAnchor> _littleOtherMoveable = new List<SpriteAnchor>();
	readonly List<SpriteAnchor> _bigOtherMoveable = new List<SpriteAnchor>();
	

	internal RailGunCrosshairView(GameObject lookGlass, GameObject orientation,
									WeaponTracker weaponTracker, CrosshairWidget crosshairWidget)
			: base(lookGlass, orientation, weaponTracker, crosshairWidget)
	{
		_railGunCrosshair = crosshairWidget.RailGunCrosshair;
		CollectMoveableSprites();
		var transparencyParentTransforms = new List<UISprite>();
		for (int i = 0; i < _railGunCrosshair.bigInfo.transparencyParents.Length; i++)
		{
			// Passing true includes inactive children, so sprites under parents that are hidden,
			// as the big set is just below, still get their alpha set later.
			transparencyParentTransforms.AddRange(_railGunCrosshair.bigInfo.transparencyParents[i].GetComponentsInChildren<UISprite>(true));
		}
		_activeModeAlphaParent = transparencyParentTransforms.ToArray();
		transparencyParentTransforms = new List<UISprite>();
		for (int i = 0; i < _railGunCrosshair.littleInfo.transparencyParents.Length; i++)
		{
			transparencyParentTransforms.AddRange(_railGunCrosshair.littleInfo.transparencyParents[i].GetComponentsInChildren<UISprite>(true));
		}
		_idleModeAlphaParent = transparencyParentTransforms.ToArray();


		_railGunCrosshair.bigParent.SetActive(false);
	}

	internal void CollectMoveableSprites()
	{
		UISprite[] moveableSpritesGameObject = _railGunCrosshair.bigInfo.moveableSpritesParent.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite moveableSprite in moveableSpritesGameObject)
		{
			// The offset is the sprite's local position at collection time. UpdateMovables
			// measures every later move from this rest position.
			_bigRctMoveable.Add(new SpriteAnchor(
				moveableSprite.transform,
				moveableSprite,
				moveableSprite.transform.localPosition
			));
		}
		moveableSpritesGameObject = _railGunCrosshair.bigInfo.moveableSpritesParent.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite moveableSprite in moveableSpritesGameObject)
		{
			_bigOtherMoveable.Add(new SpriteAnchor(
				moveableSprite.transform,
				moveableSprite,
				moveableSprite.transform.localPosition
			));
		}
		moveableSpritesGameObject = _railGunCrosshair.littleInfo.moveableSpritesParent.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite moveableSprite in moveableSpritesGameObject)
		{
			_littleRctMoveable.Add(new SpriteAnchor(
				moveableSprite.transform,
				moveableSprite,
				moveableSprite.transform.localPosition
			));
		}
		moveableSpritesGameObject = _railGunCrosshair.littleInfo.moveableSpritesParent.GetComponentsInChildren<UISprite>(true);
		foreach (UISprite moveableSprite in moveableSpritesGameObject)
		{
			_littleOtherMoveable.Add(new SpriteAnchor(
				moveableSprite.transform,
				moveableSprite,
				moveableSprite.transform.localPosition
			));
			// DefaultColor ends as the colour of the last little moveable sprite collected.
			DefaultColor = moveableSprite.color;
		}
		// Starts with the little lists, matching _isInBig being false.
		_rctMoveableSpritesPositionsAndTransform = _littleRctMoveable;
		_otherMoveableSpritesPositionsAndTransform = _littleOtherMoveable;
	}

	internal override void UpdateCrosshairView()
	{
		int cellCurrentlyCharged = mRailGunCrosshair.GetWeaponCount();
		float chargeInTicks = Mathf.Max(mRailGunCrosshair.GetChargeLevel(), 0);
		int currentFractionOfCellCharged = mRailGunCrosshair.GetShotCount();
		bool isCharging = mRailGunCrosshair.IsCharging();

		// The set switch runs first, so the three calls after it act on the set that was just made
		// current.
		DoStateChangeIfApplicable(mRailGunCrosshair.IsOnline());
		AdaptAlphaTransparency(isCharging);
		AdaptWidthBarForTickCellCharge(cellCurrentlyCharged, currentFractionOfCellCharged);
		AdaptBarForTickChargeForScope(chargeInTicks);
	}

	void DoStateChangeIfApplicable(bool activeCursorState)
	{
		if (_isInBig == activeCursorState)
		{
			return;
		}
		RailGunCrosshairToggleBetween(activeCursorState);
		_isInBig = activeCursorState;
	}

	void AdaptBarForTickChargeForScope(float chargeInTicks)
	{
		RailGunCrosshairInfo.CrossHairInfo railGunCrosshairInfo = !_isInBig ? _railGunCrosshair.littleInfo : _railGunCrosshair.bigInfo;
		Transform chargeTransform = railGunCrosshairInfo.chargeParent.transform;
		Quaternion chargeRotation = chargeTransform.localRotation;																
		// The angle is π/2 × clamp(1 - charge, 0, 1). A charge of 0 gives 90°, 0.25 gives 67.5°
		// and 1 or more gives 0°. Only z is replaced; x and y are kept.
		float angleStip = Mathf.PI * 0.5f * Mathf.Clamp(1 - chargeInTicks, 0, 1);
		Vector3 defaultRotation = chargeRotation.eulerAngles;
		chargeRotation = Quaternion.Euler(defaultRotation.x, chargeRotation.eulerAngles.y, angleStip * Mathf.Rad2Deg);
		chargeTransform.localRotation = chargeRotation;
	}

	void AdaptAlphaTransparency(bool activeCursorState)
	{
		// Alpha becomes active while charging or in the big set. Only the current set's sprites
		// are written, so the hidden set keeps its last alpha.
		bool adsVisualIndication = activeCursorState || _isInBig;
		float alpha = !adsVisualIndication ? _railGunCrosshair.idleAlpha : _railGunCrosshair.activeAlpha;
		UISprite[] currentListOfCrosshairParts = !_isInBig ? _idleModeAlphaParent : _activeModeAlphaParent;
		foreach (UISprite crosshairPart in currentListOfCrosshairParts)
		{
			crosshairPart.alpha = alpha;
		}
	}

	void AdaptWidthBarForTickCellCharge(int tickCell, int fractionOfCell)
	{
		RailGunCrosshairInfo.CrossHairInfo railGunCrosshairInfo = !_isInBig ? _railGunCrosshair.littleInfo : _railGunCrosshair.bigInfo;
		for (int i = 0; i < railGunCrosshairInfo.chargedCells.Length; i++)
		{
			// Example: with tickCell 3 and fractionOfCell 1, cells 0 to 2 are shown, cell 0 gets
			// the charged colour and cells 1 to 2 the charging colour. The charging branch copies
			// RGB only, keeping each cell's current alpha.
			railGunCrosshairInfo.chargedCells[i].enabled = i < tickCell;
			if (i < fractionOfCell)
			{
				railGunCrosshairInfo.chargedCells[i].color = _railGunCrosshair.chargedColour;
			}
			else
			{
				Color chargingColor = railGunCrosshairInfo.chargedCells[i].color;
				chargingColor.r = _railGunCrosshair.chargingColour.r;
				chargingColor.g = _railGunCrosshair.chargingColour.g;
				chargingColor.b = _railGunCrosshair.chargingColour.b;
				railGunCrosshairInfo.chargedCells[i].color = chargingColor;
			}
		}
	}

	internal override void UpdateMovables()
	{
		foreach (SpriteAnchor rtcMoveableSpritePosition in _rctMoveableSpritesPositionsAndTransform)
		{
			// Position equals offset minus the sprite's up vector × _accuracy ×
			// offsetAtMinAccuracy, so at _accuracy 0 each sprite sits at its offset.
			rtcMoveableSpritePosition.Anchor.localPosition = rtcMoveableSpritePosition.Offset - rtcMoveableSpritePosition.Anchor.up * _accuracy * _railGunCrosshair.offsetAtMinAccuracy;
		}
	}

	void RailGunCrosshairToggleBetween(bool activeCursorState)
	{
		// The two parents are always set to opposite states. The lists are swapped with them, so
		// UpdateMovables moves only the visible set.
		_railGunCrosshair.bigParent.SetActive(activeCursorState);
		_railGunCrosshair.littleParent.SetActive(!activeCursorState);
		if (activeCursorState)
		{
			_rctMoveableSpritesPositionsAndTransform = _bigRctMoveable;
			_otherMoveableSpritesPositionsAndTransform = _bigOtherMoveable;
		}
		else
		{
			_rctMoveableSpritesPositionsAndTransform = _littleRctMoveable;
			_otherMoveableSpritesPositionsAndTransform = _littleOtherMoveable;
		}
	}
}
