/*
 * The robots of CPU players by robot name: the same name always gives the same robot.
 */
using System.Collections.Generic;

internal static class CpuPlayerHighlighter
{
    static readonly Dictionary<string, Robot> _robots = new Dictionary<string, Robot>();

    public static Robot GetCpuRobotFromName(string robotName)
    {
        Robot robot;
        if (!_robots.TryGetValue(robotName, out robot))
        {
            robot = new Robot();
            _robots.Add(robotName, robot);
        }
        return robot;
    }
}
