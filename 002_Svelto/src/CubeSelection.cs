/*
 * Holds the player's current cube type choice and a rotation value. The selected cube ID is
 * static, so every instance reads and writes the same value. Change listeners are stored per
 * instance, so only the listeners on the instance whose setter runs are told. The rotation is a
 * plain per-instance value.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class CubeSelection : ICubeHolder
{
	/// <summary>
	/// Starts as an empty delegate, so the setter can invoke it without a null check even when
	/// nobody has subscribed.
	/// </summary>
	Action<CubeTypeID> _onCubeSelectedChanged = delegate {};
	
	int _currentRotation;
	
	/// <summary>
	/// Static: all instances share one selection, which starts as the standard cube.
	/// </summary>
	static CubeTypeID _selectedCubeID = CubeTypeID.StandardCubeID;
	
	public event Action<CubeTypeID> OnCubeSelectedChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			_onCubeSelectedChanged = (Action<CubeTypeID>)Delegate.Combine(_onCubeSelectedChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			_onCubeSelectedChanged = (Action<CubeTypeID>)Delegate.Remove(_onCubeSelectedChanged, value);
		}
	}
	
	public CubeTypeID selectedCubeID
	{
		get
		{
			return CubeSelection._selectedCubeID;
		}
		set
		{
			// Listeners fire only on a real change; assigning the same ID again does nothing.
			if (CubeSelection._selectedCubeID != value)
			{
				CubeSelection._selectedCubeID = value;
				_onCubeSelectedChanged(value);
			}
		}
	}
	
	public int currentRotation
	{
		get
		{
			return _currentRotation;
		}
		set
		{
			_currentRotation = value;
		}
	}
}
