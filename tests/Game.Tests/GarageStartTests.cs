/*
 * The garage's start (JOBS 1.01): the context built as `host` builds it initializes, and its screen
 * manager knows every screen that MainLevel registers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Svelto.IoC;
using Xunit;

[Collection("Engine")]
public class GarageStartTests
{
    [Fact]
    public void GarageContextInitializesAndKnowsEveryScreenMainLevelRegisters()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        IContainer garage;
        try { garage = Scenes.Garage(); }
        finally { Console.SetOut(console); }

        Assert.Contains("Game Framework Initialized", output.ToString());
        Dictionary<GuiScreens, ScreenBase> screens = (Dictionary<GuiScreens, ScreenBase>)typeof(GuiScreenManager).GetField("guiShortCuts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(garage.Build<GuiScreenManager>());
        Assert.Equal(21, screens.Count);
        Assert.Same(garage.Build<TechTreeScreen>(), screens[GuiScreens.TechTree]);
        Assert.Same(garage.Build<CubeSelectorScreen>(), screens[GuiScreens.CubeSelector]);
    }
}
