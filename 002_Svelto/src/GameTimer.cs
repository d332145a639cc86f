/*
 * The battle's clock on the HUD: shows the time it is given. It hands itself to the timer's
 * presenter when the scene starts.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class GameTimer : MonoBehaviour
{
    internal float _time;

    [Inject]
    internal TimerPresenter Presenter { private get; set; }

    void Start()
    {
        Presenter.BindTimer(this);
    }

    public void SetTime(float time)
    {
        _time = time;
    }
}
