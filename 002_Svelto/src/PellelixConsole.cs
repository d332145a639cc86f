/*
 * Keeps the last 20 printed lines in a static list shared across the process.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public static class PellelixConsole
{
    const int MaxLines = 20;

    static List<string> _lines = new List<string>();

    public static ReadOnlyCollection<string> GetData()
    {
        return _lines.AsReadOnly();
    }

    public static void Print(string line)
    {
        _lines.Add(line);

        // Trims from the front, so the 21st Print removes the oldest line and the list stays at
        // 20.
        if (_lines.Count > MaxLines)
        {
            _lines.RemoveRange(0, _lines.Count - MaxLines);
        }
    }
}
