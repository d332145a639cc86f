/*
 * Updates a label for a target object as a coroutine-style enumerator.
 */
using System.Collections;
using UnityEngine;

internal interface LabelUpdaterBase {
    IEnumerator UpdateLabel(GameObject target, UILabel label);
}
