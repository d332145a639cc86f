/*
 * Holds inspector references for one depot cube entry: its CubeTypeID, labels, sprite, and rp and
 * sell buttons.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;
using Svelto.IoC;

public sealed class DepotCubeButton : MonoBehaviour
{
    public CubeTypeID type;

    public UILabel	nameLabel;
    public UILabel	softCurrencyLabel;
    public UILabel	hardCurrencyLabel;
    public UILabel	numberOwnesLabel;
    public UISprite	cubeSprite;
    
    public GameObject rpButton;
    public GameObject sellButton;
}
