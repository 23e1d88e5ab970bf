/*
 * Unlocks a configurable number of tech IDs following 2700 for free. Awake reads and clamps the
 * count, then applies both Harmony patches. Each TechProto in that ID range loses its implicit
 * prerequisites on preload, and each is unlocked when a non-demo game begins. Both patches rebuild
 * the ID list from the shared config entry, so Awake must run first.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using System.Linq;
using UnityEngine;

namespace FreeBlueprintTech
{
    [BepInPlugin("modauthor.dsp.freeblueprinttech", "Free Blueprint Tech", "1.0.0")]
    [BepInProcess("DSPGAME.exe")]
    public class FreeBlueprintTech : BaseUnityPlugin
    {
        private static readonly int blueprintTechID = 2700;

        private static ConfigEntry<int> configTechLevel;

        private static int[] GetTechIDs()
        {
            // The count comes from the clamped config; for example, 5 gives 2701 through 2705,
            // while 0 gives an empty array, so neither patch changes anything.
            int[] technologies = new int[configTechLevel.Value];
            for (int i = 0; i < technologies.Length; i++)
            {
                technologies[i] = blueprintTechID + 1 + i;
            }
            return technologies;
        }

        internal void Awake()
        {
            configTechLevel = Config.Bind("General", "Blueprint Tech Level", 5, "Number of tech levels to unlock for free (Max: 5)");

            // Clamping writes back into the config entry, keeping the array size between zero and
            // five.
            configTechLevel.Value = Mathf.Clamp(configTechLevel.Value, 0, 5);

            new Harmony("modauthor.dsp.freeblueprinttech").PatchAll();

            Logger.LogInfo("Free Blueprint Tech loaded! " + configTechLevel.Value + " blueprint tech levels will be unlocked for free");
            Logger.LogMessage("Once a tech is unlocked, it will stay unlocked even if you remove this mod, unless you revert back to an old save");
        }

        [HarmonyPatch(typeof(TechProto), "Preload")]
        public class TechProto_Preload
        {
            [HarmonyPostfix]
            public static void Postfix(TechProto __instance)
            {
                if (GetTechIDs().Contains(__instance.ID))
                {
                    __instance.PreTechsImplicit = new int[0];
                }
            }
        }

        [HarmonyPatch(typeof(GameMain), "Begin")]
        public class GameMain_Begin
        {
            [HarmonyPostfix]
            public static void Postfix()
            {
                // Skips the menu background demo, so only real games receive the unlocks.
                if (GameMain.instance.isMenuDemo) return;

                foreach (int tech in GetTechIDs())
                {
                    GameMain.data.history.UnlockTech(tech);
                }
            }
        }
    }
}
