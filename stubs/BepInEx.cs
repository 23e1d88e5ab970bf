// Stand-in for the BepInEx plug-in loader: what the plug-ins use of it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx {
    public class BepInPlugin : Attribute {
        /// <summary>
        /// The Version argument is dropped here; BepInEx keeps it as the plug-in's Version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public class BepInProcess : Attribute {
        /// <summary>
        /// ProcessName is ignored, so this attribute limits nothing; BepInEx loads the plug-in only
        /// in a process with that name.
        /// </summary>
        public BepInProcess(string ProcessName) {
        }
    }

    public abstract class BaseUnityPlugin {
        protected BaseUnityPlugin() {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        protected ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging {
    public class ManualLogSource(string sourceName) {
        public void LogInfo(object data) => Log("Info", data);
        public void LogMessage(object data) => Log("Message", data);
        void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{sourceName}] {data}");
    }
}

namespace BepInEx.Configuration {
    /// <summary>
    /// This stub only reads the file, unlike BepInEx, which saves bound entries back to it.
    /// </summary>
    public class ConfigFile {
        Dictionary<(string, string), string> values = new();

        public ConfigFile(string path) {
            string section = "";
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : []) {
                string[] pair = line.Split('=', 2);
                if (line.StartsWith('[')) {
                    section = line.Trim('[', ']', ' ');
                } else if (pair.Length == 2) {
                    values[(section, pair[0].Trim())] = pair[1].Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => Bind(section, key, defaultValue, new ConfigDescription(description));

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription) {
            return new ConfigEntry<T>(configDescription.AcceptableValues) {
                Value = values.TryGetValue((section, key), out string text) ? (T)Convert.ChangeType(text, typeof(T)) : defaultValue
            };
        }
    }

    public class ConfigEntry<T>(AcceptableValueBase acceptableValues) {
        public T Value { get; set => field = acceptableValues == null ? value : (T)acceptableValues.Clamp(value); }
    }

    public class ConfigDescription {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null) {
            AcceptableValues = acceptableValues;
        }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T>(T minValue, T maxValue) : AcceptableValueBase where T : IComparable {
        public override object Clamp(object value) => minValue.CompareTo(value) > 0 ? minValue : maxValue.CompareTo(value) < 0 ? maxValue : value;
    }
}
