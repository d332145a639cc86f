/*
 * The tech tree's insufficient-funds dialog: it registers itself with the TechTreeController on
 * Start and clears itself on destroy; when it is hidden it tells insufficientFundsHide.
 */
using System;
using Svelto.IoC;
using UnityEngine;

internal sealed class InsufficientFundsDialog : MonoBehaviour
{
    public Action insufficientFundsHide = delegate { };

    [Inject]
    internal TechTreeController TechTree { private get; set; }

    void Start()
    {
        TechTree.SetFundsDialog(this);
    }

    void OnDestroy()
    {
        TechTree.ClearFundsDialog(this);
    }

    void OnDisable()
    {
        insufficientFundsHide();
    }
}
