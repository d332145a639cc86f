/*
 * The tech tree's hint popup: it registers itself with the TechTreeController on Start, which
 * shows and hides it.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class UITechTreeHintPopup : MonoBehaviour
{
    [Inject]
    internal TechTreeController TechTree { private get; set; }

    void Start()
    {
        TechTree.SetHintPopup(this);
    }
}
