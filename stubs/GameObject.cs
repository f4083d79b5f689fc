// Stand-in for the Unity engine (no engine here): GameObject, its components, activation and tags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneOf;
        internal bool isAsset;
        private bool active = true;

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public Scene scene { get { return transform.root.gameObject.sceneOf; } }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponentRaw(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            sceneOf = SceneManager.GetActiveScene();
            Host.Register(this);
            foreach (Type type in types)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        internal bool IsAsset { get { return transform.root.gameObject.isAsset; } }

        public bool activeSelf
        {
            get { return active; }
            internal set { active = value; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        internal Component AddComponentRaw(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in require.types)
                {
                    if (!needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            Component component = AddComponentRaw(type);
            Host.Refresh(this);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.OfType<T>().Where(c => !(c as Object).destroyed).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
            {
                if (child.gameObject.activeSelf) Collect(child.gameObject, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject FindWithTag(string tag)
        {
            return Host.Live<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

        public void SendMessage(string methodName)
        {
            if (!Host.Send(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
