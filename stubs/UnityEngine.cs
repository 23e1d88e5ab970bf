// Stand-in for the Unity engine: the one Mathf method that the plug-ins call.
namespace UnityEngine {
    public static class Mathf {
        public static int Clamp(int value, int min, int max) {
            return value < min ? min : value > max ? max : value;
        }
    }
}
