/*
 * Added by CubeSelectorLayout to a cube button. On a click, makes its cube the selected one and
 * sends the cube type to every listener under the chain root above (the selector, which closes).
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Communication.SignalChain;

public sealed class SetCurrentCubeTypeCommand : MonoBehaviour
{
	public CubeTypeID cube;

	[Inject]
	internal ICubeHolder CubeHolder { private get; set; }

	void OnClick()
	{
		CubeHolder.selectedCubeID = cube;
		new BubbleSignal<IChainRoot>(transform).DeepDispatch(cube);
	}
}
