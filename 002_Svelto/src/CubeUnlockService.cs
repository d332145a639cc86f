using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;

/// <summary>
/// Unlocked cubes data implementation.
/// </summary>
internal sealed class CubeUnlockService: IUnlockedCubesData, ControllerBase
{
	#region Private variables
	List<uint> _unlockedCubes;

	Action _runWhenUnlockedCubesLoaded = new Action (() => {});
	Action<uint[]> _onNodesUnlocked = new Action<uint[]>((uint[] a) => {});
	IServiceRequestFactory _serviceRequestFactory;
	ICubeCatalog _catalog;
	#endregion Private variables

	#region IContext action
	public event Action<uint[]> OnNodesUnlocked
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			_onNodesUnlocked += value;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			_onNodesUnlocked -= value;
		}
	}
	#endregion IContext action
	
	#region Inject

	[Inject]
	public IServiceRequestFactory RequestFactory
	{
		private get
		{
			return _serviceRequestFactory;
		}
		set
		{
			_serviceRequestFactory = value;
		}
	}

	[Inject]
	public ICubeCatalog Catalog
	{
		private get
		{
			return _catalog;
		}
		set
		{
			_catalog = value;
		}
	}
	#endregion Inject

	#region Public interface
	public void OnDependenciesInjected()
	{
		CreateLoadDataServiceRequest().Execute();
	}

	public Action RunWhenUnlockedCubesLoaded
	{
		set
		{
			if (_unlockedCubes != null)
				value();
			else
				_runWhenUnlockedCubesLoaded += value;
		}
	}

	/// <summary>
	/// Creates the load data service request.
	/// </summary>
	/// <returns>The load data service request.</returns>
	public IServiceRequest CreateLoadDataServiceRequest()
	{
		ICubeUnlockSource unlockedCubesService = _serviceRequestFactory.Create<ICubeUnlockSource>();
		
		unlockedCubesService.SetAnswer(new ServiceAnswer<List<uint>>(OnDataLoadCompleted, OnServiceError));
		return unlockedCubesService;
	}

	/// <summary>
	/// Called when the unlocked cubes data has been loaded.
	/// </summary>
	/// <param name="cubeIDs">Cube I ds.</param>
	void OnDataLoadCompleted(List<uint> cubeIDs)
	{
		_unlockedCubes = cubeIDs;
		_runWhenUnlockedCubesLoaded();
		_runWhenUnlockedCubesLoaded = delegate {};
	}

	/// <summary>
	/// Unlocks new cubes.
	/// </summary>
	/// <param name="changedCubeIDs">Changed cube I ds.</param>
	public void UnlockNodes(uint[] changedCubeIDs)
	{
		_unlockedCubes.AddRange(changedCubeIDs);

		_onNodesUnlocked(changedCubeIDs);
	}

	void OnServiceError(ServiceBehaviour result)
	{
	    ErrorWindow.ShowStandardErrorWindow(result);
	}

	/// <summary>
	/// Determines whether this instance is cube unlocked the specified cubeID.
	/// </summary>
	/// <returns><c>true</c> if this instance is cube unlocked the specified cubeID; otherwise, <c>false</c>.</returns>
	/// <param name="cubeID">Cube I.</param>
	public bool IsCubeUnlocked(CubeTypeID cubeID)
	{
		return _unlockedCubes.Contains(cubeID.cubeID) || _catalog.IsCubeAlwaysInlocked(cubeID);
	}

	public void RequestUnlockCube(uint cubeType, uint tier, Action<uint[], Dictionary<uint, uint>> onSuccessAction
	                              , Action onErrorAction
	                              , Action<ServiceBehaviour> onServiceFailure)
	{
		UnlockCubeRequest unlockFactory = _serviceRequestFactory.Create<UnlockCubeRequest, uint[]>(
			new uint[] { cubeType, tier });

		unlockFactory.SetAnswer(new ServiceAnswer<SaveState>(
			delegate(SaveState r)
			{
				if (r.isEnabled)
				{
					OnDataLoadCompleted(new List<uint>(r.slots));
					onSuccessAction(r.slots, r.indexMap);
				}
				else
				{
					onErrorAction();
				}
			}, onServiceFailure)
		    );

		unlockFactory.Execute();
	}
	#endregion Public interface
}
