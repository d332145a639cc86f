/*
 * The countdown to the battle's start shown in the lobby: shows the time left until closed.
 */
using UnityEngine;

internal sealed class LobbyGameStartView : MonoBehaviour
{
    float _timeLeft;

    public void SetTimer(float timeLeft)
    {
        _timeLeft = timeLeft;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
