// Stand-in for Unity's immediate-mode GUILayout: nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    /// <summary>
    /// Every call ignores its arguments, so options and styles have no effect.
    /// </summary>
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }

    public sealed class GUILayoutOption { }
}
