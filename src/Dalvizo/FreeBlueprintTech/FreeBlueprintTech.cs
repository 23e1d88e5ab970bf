/*
 * Unlocks a configurable number of blueprint techs for free in the game. Awake reads the level
 * from config and applies both Harmony patches. GetTechIDs turns that level into consecutive tech
 * IDs, which the Preload patch strips of implicit prerequisites and the Begin patch unlocks in
 * each started game.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using System.Linq;

namespace Dalvizo.FreeBlueprintTech {
    [BepInPlugin(GUID, NAME, VERSION)]
    [BepInProcess("DSPGAME.exe")]
    public class FreeBlueprintTech : BaseUnityPlugin {
        public const string GUID = "dalvizo.dsp.freeblueprinttech";
        public const string NAME = "Free Blueprint Tech";
        public const string VERSION = "1.0.2";

        /// <summary>
        /// Base ID; the unlocked techs are the ones numbered directly after it.
        /// </summary>
        static readonly int blueprintTechID = 2700;
        static ConfigEntry<int> configTechLevel;

        internal static ManualLogSource Log;

        internal void Awake() {
            Log = Logger;
            // Range 0–5 caps the count; 0 yields an empty ID list, so nothing is changed.
            configTechLevel = Config.Bind("General", "Blueprint Tech Level", 5, new ConfigDescription("Number of tech levels to unlock for free", new AcceptableValueRange<int>(0, 5)));
            // Patching after Bind ensures configTechLevel is set before either patch calls
            // GetTechIDs.
            new Harmony(GUID).PatchAll();
            Log.LogInfo($"Free Blueprint Tech loaded! {configTechLevel.Value} blueprint tech levels will be unlocked for free");
            Log.LogMessage("Once a tech is unlocked, it will stay unlocked even if you remove this mod, unless you revert back to an old save");
        }

        static int[] GetTechIDs() {
            // Example: level 3 gives 2701, 2702, 2703.
            int[] techIDs = new int[configTechLevel.Value];

            for (int i = 0; i < techIDs.Length; i++) {
                techIDs[i] = blueprintTechID + 1 + i;
            }

            return techIDs;
        }

        [HarmonyPatch(typeof(TechProto), "Preload")]
        public class TechProto_Preload {
            [HarmonyPostfix]
            public static void Postfix(TechProto __instance) {
                if (GetTechIDs().Contains(__instance.ID)) {
                    // An empty array removes every implicit prerequisite for these techs.
                    __instance.PreTechsImplicit = new int[0];
                }
            }
        }

        [HarmonyPatch(typeof(GameMain), "Begin")]
        public class GameMain_Begin {
            [HarmonyPostfix]
            public static void Postfix() {
                // The menu demo is skipped, so its background game gets no unlocks.
                if (!GameMain.instance.isMenuDemo) {
                    foreach (int techID in GetTechIDs()) {
                        // Only techs not yet unlocked are passed to UnlockTech.
                        if (!GameMain.data.history.TechUnlocked(techID)) {
                            GameMain.data.history.UnlockTech(techID);
                        }
                    }
                }
            }
        }
    }
}
