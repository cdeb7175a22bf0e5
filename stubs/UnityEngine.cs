// Stand-in for the Unity engine (its packages are in Packages.cs): only the members
// that the game's scripts call, written from those calls, so that they build and run without the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
    }

    public struct Quaternion
    {
        // Rotations are carried by Transform.eulerAngles alone, so identity is all there is.
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        // The bounds of 2D colliders, so depth plays no part; a negative size contains nothing.
        public bool Contains(Vector3 point)
        {
            return Mathf.Abs(point.x - center.x) <= size.x / 2 && Mathf.Abs(point.y - center.y) <= size.y / 2;
        }
    }

    public enum Space
    {
        World
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Math.Clamp throws an ArgumentException when min exceeds max, whereas Unity's Mathf.Clamp
        /// returns a value without throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        // Set by the host: the game time that each frame adds.
        public static float deltaTime;
    }

    public static class Screen
    {
        // Set by the host: the screen's size in pixels.
        public static int width;
        public static int height;
    }

    public static class Application
    {
        public static void Quit()
        {
            // This only raises the flag that the host's loop checks, whereas Unity closes the
            // player.
            Engine.QuitRequested = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class GameObject
    {
        public string name;
        public int layer;
        public string tag = "Untagged";
        public Transform transform = new Transform();
        internal List<Component> m_Components = new List<Component>();

        // A prefab is made outside the scene: it is only copied by Instantiate.
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            if (inScene)
            {
                Engine.Objects.Add(this);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.Find(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)m_Components.Find(c => c is T);
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 eulerAngles;

        // The x axis turned about z, then about y, as the engine applies Euler angles.
        public Vector3 right
        {
            get
            {
                double y = eulerAngles.y * Math.PI / 180;
                double z = eulerAngles.z * Math.PI / 180;
                return new Vector3((float)(Math.Cos(y) * Math.Cos(z)), (float)Math.Sin(z), (float)(-Math.Sin(y) * Math.Cos(z)));
            }
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + translation;
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Started;

        public void StartCoroutine(string methodName)
        {
            Engine.StartCoroutine(this, methodName);
        }

        /// <summary>
        /// The rotation argument is ignored and the copy's eulerAngles stay at zero, unlike Unity,
        /// which applies the rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name) { layer = original.layer, tag = original.tag };
            copy.transform.position = position;
            foreach (Component component in original.m_Components)
            {
                // MemberwiseClone leaves reference fields shared: a copied Animator shares its
                // triggers set with the prefab's. Unity's Instantiate gives each copy its own
                // serialized lists.
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.m_Components.Add(clone);
            }
            return copy;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size;
        public int sortingOrder;
    }

    public class Animator : Component
    {
        public bool enabled = true;

        // The triggers set and not yet reset; the host reads and clears them as the animation would.
        public readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name)
        {
            if (enabled)
            {
                triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
        public Vector2 offset;

        public Bounds bounds => new Bounds { center = transform.position + offset, size = size };
    }

    public class Camera : Component
    {
        // Half the height of the view, in world units.
        public float orthographicSize;

        /// <summary>
        /// Any object with a Camera serves here, whereas Unity's Camera.main needs an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Find(o => o.GetComponent<Camera>() != null)?.GetComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + (position.x - transform.position.x) * pixelsPerUnit,
                Screen.height / 2f + (position.y - transform.position.y) * pixelsPerUnit, position.z - transform.position.z);
        }
    }
}
