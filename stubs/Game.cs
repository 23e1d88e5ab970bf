// Stand-in for the game's own classes that the plug-ins use.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class TechProto {
    public int ID;
    public int[] PreTechsImplicit;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Preload() {
    }
}

public class GameMain {
    public static GameMain instance = new();
    public static GameData data;
    public bool isMenuDemo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Begin() {
    }
}

public class GameData {
    public GameHistoryData history = new();
}

public class GameHistoryData {
    public List<int> unlockedTechs = new();

    public void UnlockTech(int techID) => unlockedTechs.Add(techID);
    public bool TechUnlocked(int techID) => unlockedTechs.Contains(techID);
}
