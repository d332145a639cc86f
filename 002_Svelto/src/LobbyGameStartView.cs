/*
 * The countdown to the battle's start shown in the lobby: shows the time left until closed. It
 * hands itself to the lobby countdown when the scene starts.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class LobbyGameStartView : MonoBehaviour
{
    internal float _timeLeft;

    [Inject]
    internal LobbyCountdown Countdown { private get; set; }

    void Start()
    {
        Countdown.SetView(this);
    }

    public void SetTimer(float timeLeft)
    {
        _timeLeft = timeLeft;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
