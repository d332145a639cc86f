/*
 * The repair timer of the garage: it registers itself with the AutoRepairModel on Start. While a
 * repair runs it counts the given seconds down.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class RepairTimerDisplay : MonoBehaviour
{
    internal float secondsLeft;
    internal bool running;

    [Inject]
    internal AutoRepairModel Repairs { private get; set; }

    void Start()
    {
        Repairs.SetRepairTimerDisplay(this);
    }

    void Update()
    {
        if (running)
            secondsLeft = Mathf.Max(0f, secondsLeft - Time.deltaTime);
    }

    public void StartRepairCostAnimation(float seconds)
    {
        secondsLeft = seconds;
        running = true;
    }

    public void StopRepairCostAnimation()
    {
        running = false;
    }
}
