/*
 * The battle's clock on the HUD: shows the time it is given.
 */
using UnityEngine;

internal sealed class GameTimer : MonoBehaviour
{
    float _time;

    public void SetTime(float time)
    {
        _time = time;
    }
}
