// Stand-in for the game process DSPGAME.exe and its plug-in loader.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;

public static class Program {
    public static void Main(string[] args) {
        foreach (string path in args) {
            LoadPlugins(Assembly.LoadFrom(path));
        }
        for (int id = 2700; id <= 2706; id++) {
            Print($"Tech {id} implicit prerequisites:", Preload(id).PreTechsImplicit);
        }
        Print("Menu demo unlocked techs:", Begin(true));
        Print("New game unlocked techs:", Begin(false));
    }

    public static void LoadPlugins(Assembly assembly) {
        foreach (Type type in assembly.GetTypes().Where(t => t.IsDefined(typeof(BepInPlugin)))) {
            // The plug-in is built with Activator and its non-public Awake is called at once,
            // whereas BepInEx adds it as a Unity component and honours BepInProcess.
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(type), null);
        }
    }

    public static TechProto Preload(int id) {
        TechProto tech = new TechProto { ID = id, PreTechsImplicit = new[] { id - 1 } };
        tech.Preload();
        return tech;
    }

    public static List<int> Begin(bool isMenuDemo) {
        GameMain.instance.isMenuDemo = isMenuDemo;
        GameMain.data = new GameData();
        GameMain.Begin();
        return GameMain.data.history.unlockedTechs;
    }

    static void Print(string label, IEnumerable<int> techIDs) => Console.WriteLine((label + " " + string.Join(", ", techIDs)).TrimEnd());
}
