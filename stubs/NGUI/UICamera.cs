/*
 * Stands in for NGUI's UICamera: marks a camera that sends UI events. Events come from the host
 * here, so it holds nothing.
 */
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
