using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using HarmonyLib;
using Xunit;
using V100 = FreeBlueprintTech.FreeBlueprintTech;
using V102 = Dalvizo.FreeBlueprintTech.FreeBlueprintTech;

public class PluginTests : IDisposable {
    string guid;

    void Load(Type plugin, int level) {
        guid = plugin.GetCustomAttribute<BepInPlugin>().GUID;
        Directory.CreateDirectory("BepInEx/config");
        // The file must exist before LoadPlugins because the plug-in's base constructor reads it,
        // at the same path the stub builds from the GUID.
        File.WriteAllText($"BepInEx/config/{guid}.cfg", $"[General]\nBlueprint Tech Level = {level}\n");
        Program.LoadPlugins(plugin.Assembly);
    }

    public void Dispose() => new Harmony(guid).UnpatchAll(guid);

    [Theory]
    [InlineData(typeof(V100), 9, 5)]
    [InlineData(typeof(V100), 0, 0)]
    [InlineData(typeof(V102), 9, 5)]
    [InlineData(typeof(V102), 0, 0)]
    public void LoadHoldsTheSettingToZeroToFiveAndLogsIt(Type plugin, int level, int levels) {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Load(plugin, level);
        Console.SetOut(console);
        Assert.Contains($"Free Blueprint Tech loaded! {levels} blueprint", log.ToString());
        Assert.Equal(Enumerable.Range(2701, levels), Program.Begin(false));
    }

    [Theory]
    [InlineData(typeof(V100))]
    [InlineData(typeof(V102))]
    public void PreloadClearsImplicitPrerequisitesOfTheSetLevelsOnly(Type plugin) {
        Load(plugin, 3);
        // At level 3, techs 2701–2703 lose their single stub prerequisite (id − 1), while 2700 and
        // 2704 keep theirs, giving lengths 1, 0, 0, 0, 1.
        Assert.Equal(new[] { 1, 0, 0, 0, 1 }, Enumerable.Range(2700, 5).Select(id => Program.Preload(id).PreTechsImplicit.Length));
    }

    [Theory]
    [InlineData(typeof(V100))]
    [InlineData(typeof(V102))]
    public void GameBeginUnlocksTheSetLevelsOnceOutsideTheMenuDemo(Type plugin) {
        Load(plugin, 3);
        Assert.Empty(Program.Begin(true));
        Assert.Equal(new[] { 2701, 2702, 2703 }, Program.Begin(false));
    }

    [Fact]
    public void GameBeginSkipsTechsAlreadyUnlockedIn102() {
        Load(typeof(V102), 3);
        Program.Begin(false);
        // This reuses the same GameData, and the stub's UnlockTech appends duplicates, so a second
        // unlock of 2701 would show here.
        GameMain.Begin();
        Assert.Equal(new[] { 2701, 2702, 2703 }, GameMain.data.history.unlockedTechs);
    }
}
