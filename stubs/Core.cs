// Stand-in for the Unity engine, not the real one: objects, components and the scene hierarchy,
// written from what the game's scripts call. Positions ignore rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here: with a component as original the cast gives
            // null and Clone throws, while Unity copies the component's object and returns the
            // matching component.
            GameObject copy = (original as GameObject).Clone();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once here: the object turns false and leaves Engine.objects,
            // together with its children, straight away, unlike Unity, which destroys at the end
            // of the frame.
            obj.destroyed = true;
            if (!(obj is GameObject go))
            {
                return;
            }
            foreach (GameObject child in go.transform.Children())
            {
                Destroy(child);
            }
            go.components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(go);
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject).keep = true;
        }

        // As in Unity, a destroyed object equals null and is false.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? ReferenceEquals(a, b) : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        public bool activeSelf = true;
        internal bool keep;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        /// <summary>
        /// A Transform subtype (RectTransform) takes the place of the object's Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        // A copy of the object alone: the prefabs here have no children.
        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name + "(Clone)") { layer = layer, activeSelf = activeSelf };
            copy.components.Clear();
            foreach (Component c in components)
            {
                Component part = (Component)c.Copy();
                part.gameObject = copy;
                copy.components.Add(part);
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.parent = null;
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 keepPosition = position;
                parentTransform = value;
                position = keepPosition;
            }
        }

        public Transform Find(string childName)
        {
            // Matches a direct child's name only, unlike Unity, which also accepts a
            // slash-separated path.
            return Children().Find(o => o.name == childName)?.transform;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = Quaternion.Euler(rotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
        }

        internal List<GameObject> Children()
        {
            return Engine.objects.FindAll(o => o.transform.parent == this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
