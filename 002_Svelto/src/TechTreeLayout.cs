/*
 * Lays out the tech tree: one cube button per node of the tree, placed by the node's position, and
 * sets each button's state: purchased when its cube is unlocked, locked while the node it requires
 * is not, counting down while the node is not yet available, unlockable otherwise. Buttons are built
 * the first time the tree is shown with its data loaded; every show, and every button sent up to
 * the layout (an unlock, a countdown ended), sets the states again.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.Communication.SignalChain;
using Svelto.Context;
using Svelto.IoC;

public sealed class TechTreeLayout : MonoBehaviour, IChainListener
{
	public GameObject cubeButton;	//node prefab: a TechTreeCubeButton with its UnlockTTNodeListener
	public Vector2 nodeSpacing;

	[Inject] internal ICubeCatalog2 TechTreeData { private get; set; }
	[Inject] internal ICubeCatalog CubeCatalog { private get; set; }
	[Inject] internal IUnlockedCubesData UnlockedCubes { private get; set; }
	[Inject] internal GameObjectFactory ButtonFactory { private get; set; }

	Dictionary<TechTreeCubeButton, CubeAssetData> _nodes = new Dictionary<TechTreeCubeButton, CubeAssetData>();

	void Start()
	{
		cubeButton.SetActive(false);	//only used as a prefab
	}

	public void Listen<T>(T message)
	{
		if (message is TechTreeCubeButton)
			SetStates();
	}

	public void ShowTechTree()
	{
		UnlockedCubes.RunWhenUnlockedCubesLoaded = () =>
		{
			if (_nodes.Count == 0)
				BuildButtons();
			SetStates();
		};
	}

	void BuildButtons()
	{
		foreach (CubeAssetData node in TechTreeData.GetAllCubes())
		{
			CubeTypeData info = CubeCatalog.CubeTypeDataOf(node.typeId);

			GameObject built = ButtonFactory.Build(cubeButton);
			built.transform.parent = transform;
			built.transform.localScale = Vector3.one;
			built.transform.localPosition = new Vector3(node.position.x * nodeSpacing.x, node.position.y * nodeSpacing.y, 0);
			built.name = info.name;

			TechTreeCubeButton button = built.GetComponent<TechTreeCubeButton>();
			button.CubeType = node.typeId;
			button.cubeName = info.name;
			button.cubeSpriteName = info.spriteName;
			button.buttonLabelText = node.cost.ToString();
			button.techPointsTier = node.tier.ToString();
			built.GetComponent<UnlockTTNodeListener>().layoutPanelListener = transform;
			built.SetActive(true);

			_nodes.Add(button, node);
		}
	}

	void SetStates()
	{
		foreach (KeyValuePair<TechTreeCubeButton, CubeAssetData> entry in _nodes)
		{
			TechTreeCubeButton button = entry.Key;
			CubeAssetData node = entry.Value;

			if (UnlockedCubes.IsCubeUnlocked(node.typeId))
				button.SetStatePurchased();
			else if (!IsRequirementUnlocked(node))
				button.SetStateLocked();
			else if (node.localSimTime > Time.realtimeSinceStartup)
			{
				button.SetStateNonPremium();
				button.SetTimeAvailable(node.localSimTime);
			}
			else
				button.SetStateUnlockable();
		}
	}

	bool IsRequirementUnlocked(CubeAssetData node)
	{
		foreach (CubeAssetData other in _nodes.Values)
		{
			if (other.id == node.prerequisites && other != node)
				return UnlockedCubes.IsCubeUnlocked(other.typeId);
		}
		return true;
	}
}
