/*
 * Stands in for NGUI's UIButton: a clickable widget; it holds whether it is enabled. A disabled
 * button is not meant to be clicked.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
