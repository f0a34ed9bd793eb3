// Stand-in for the Unity engine: a plain replacement with only the members this game calls, so its
// scripts build and run without Unity. Positions are world positions, with no hierarchy of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();

        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, null, true);
        }

        /// <summary>
        /// Builds a fresh object from a prefab's lines: the first is the root, the others its
        /// children, each its name then the types of its components.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored, and an original without PrefabLines, such as one made
            // with new GameObject, throws here, whereas Unity clones any object.
            var lines = original.PrefabLines.Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
            var gameObjects = lines.Select(words => new GameObject(words[0])).ToArray();
            gameObjects[0].transform.parent = parent;
            foreach (var child in gameObjects.Skip(1))
            {
                child.transform.parent = gameObjects[0].transform;
            }
            for (var i = 0; i < lines.Length; ++i)
            {
                foreach (var typeName in lines[i].Skip(1))
                {
                    gameObjects[i].AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(typeName) ?? assembly.GetType("UnityEngine." + typeName)).First(type => type != null));
                }
            }
            return gameObjects[0];
        }

        /// <summary>
        /// Takes the object and its children out of play at once, calling OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is left alone, unlike Unity, which also destroys a
            // component passed in; Unity also waits until the end of the frame.
            if (obj is GameObject gameObject)
            {
                foreach (var behaviour in Live.Where(behaviour => behaviour.gameObject == gameObject).ToArray())
                {
                    Live.Remove(behaviour);
                    behaviour.Send("OnDestroy");
                }
                foreach (Transform child in gameObject.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only live MonoBehaviours are searched, so a Transform or other plain Component is
            // never found, unlike Unity.
            return Live.OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal string[] PrefabLines;
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get; }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// A public GameObject field gets the child of the same name; then Awake runs.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            foreach (var field in type.GetFields().Where(field => field.FieldType == typeof(GameObject)))
            {
                field.SetValue(component, transform.Cast<Transform>().FirstOrDefault(child => child.gameObject.name == field.Name)?.gameObject);
            }
            if (component is MonoBehaviour behaviour)
            {
                Live.Add(behaviour);
                behaviour.Send("Awake");
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 localPosition { get => position; set => position = value; }

        public Vector3 localEulerAngles => eulerAngles;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
            }
        }

        public int childCount => _children.Count;

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial = new Material();
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }
}
