// Stand-in for the Unity engine's packages that the game's scripts use: Unity UI, TextMesh Pro, the
// Input System and the scene manager; only the members that the scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Component
    {
        // The host names the actions.
        public readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();
    }

    public class InputAction
    {
        // What the host holds on this action, or null while nothing is held.
        public object value;

        public bool IsPressed()
        {
            return value != null;
        }

        public T ReadValue<T>()
        {
            return (T)value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.ActiveScene };
        }
    }
}
