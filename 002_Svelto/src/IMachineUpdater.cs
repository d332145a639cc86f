/// <summary>
/// Machine update loop with fixed ticks and per-frame ticks, a current-time query and a ping input.
/// </summary>
public interface IMachineUpdater
{
    float GetCurrentTime();
    void SetPing(float ping);
    void FixedTick(float deltaTime);
    void Tick(float deltaTime);
}
