// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and the copy made by Instantiate. Written from the game's calls alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject.CopyTree(source, null, map);
            foreach (var copy in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToList())
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(copy, mapped);
                        else if (value is UnityEvent e) field.SetValue(copy, e.Copy());
                    }
            // Unlike Unity, Awake runs on every copied behaviour, even one whose object is
            // inactive.
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>().ToList()) Player.Awake(behaviour);
            return (T)map[original];
        }

        /// <summary>
        /// This takes only a GameObject. A component given here fails the cast, where Unity would
        /// remove just that component. As in Unity, removal waits for the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Player.pendingDestroy.Add((GameObject)obj);

        public static void DontDestroyOnLoad(Object obj) => ((GameObject)obj).Root.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Player.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefab;
        public Transform transform { get; }

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, where Unity gives a plain Transform outside a
            // canvas.
            transform = new RectTransform();
            Attach(transform);
            Player.objects.Add(this);
        }

        internal GameObject Root => transform.parentTransform == null ? this : transform.parentTransform.gameObject.Root;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);
        /// <summary>
        /// This only sets the flag. Unlike Unity, no OnEnable or OnDisable runs.
        /// </summary>
        public void SetActive(bool value) => active = value;

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            if (component is TextMesh) AddComponent<Renderer>();
            if (component is MonoBehaviour behaviour && !Player.loading) Player.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal static void CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { active = original.active };
            copy.transform.position = original.transform.position;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
            copy.transform.SetParent(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseCloneOf();
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children.ToList()) CopyTree(child.gameObject, copy.transform, map);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Alive => !(gameObject is null) && gameObject.Alive;
        internal object MemberwiseCloneOf() => MemberwiseClone();

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Unlike Unity's default, inactive children are searched too. The object's own component
        /// wins first, then children in the order they were added.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        public void SetParent(Transform parent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }
    }

    /// <summary>A screen rectangle: centre at position, size sizeDelta, in screen pixels.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Player.Resume(this, routine);

        public void StopCoroutine(IEnumerator routine) => Player.routines.RemoveAll(r => r.routine == routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
