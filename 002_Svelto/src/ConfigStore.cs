/*
 * Text values by key for one game mode, such as the cached information of each friend by player
 * id. Setting a value replaces an existing one only when asked to.
 */
using System.Collections.Generic;

internal sealed class ConfigStore
{
    GameMode _gameMode;
    Dictionary<string, string> _values = new Dictionary<string, string>();

    public ConfigStore(GameMode gameMode)
    {
        _gameMode = gameMode;
    }

    public void SetValue(string key, string value, bool replace)
    {
        if (replace || !_values.ContainsKey(key))
            _values[key] = value;
    }

    public void RemoveValue(string key)
    {
        _values.Remove(key);
    }
}
