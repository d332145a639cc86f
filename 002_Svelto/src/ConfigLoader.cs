/// <summary>
/// Once the framework finishes initializing, copies each entry of FriendManager.cachedValues into
/// the injected ConfigStore, passing false for each.
/// </summary>
sealed class ConfigLoader : Framework.ES.IComponent, Svelto.Context.IWaitForFrameworkInitialization
{
    [Svelto.IoC.Inject]
    ConfigStore components { get; set; }

    public void OnFrameworkInitialized()
    {
        foreach (var k in FriendManager.cachedValues.Keys)
        {
           components.SetValue(k, FriendManager.cachedValues[k], false);
        }
    }
}
