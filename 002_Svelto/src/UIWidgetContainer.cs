/*
 * Empty NGUI component that marks a GameObject as a widget container.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Widget Container")]
public class UIWidgetContainer : MonoBehaviour { }
