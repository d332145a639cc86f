/*
 * A loading screen: the text it shows and the progress slider under it.
 */
using UnityEngine;

public sealed class GenericLoadingScreen : MonoBehaviour
{
    public UISlider slider;

    public string text { get; set; }
}
