// Stands in for the Unity engine: objects, components, behaviours and the transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull == bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other && this == other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Copies a game object with its children and components; the copy is awake before it returns.</summary>
        public static Object Instantiate(Object original)
        {
            // Casts to GameObject, so passing a component throws here, whereas Unity clones the
            // component's game object and returns the matching component.
            GameObject copy = GameObject.Copy((GameObject)original, null);
            Engine.Wake(copy);
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            // Only a GameObject is marked and a component passed in is ignored, whereas Unity
            // keeps the component's whole hierarchy.
            if (obj is GameObject go) go.keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool awake;

        public GameObject() : this("New Game Object") { }

        /// <summary>Made during a scene's build or a game frame it is live; inside Engine.Template it is a template that never runs.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (Engine.templateDepth == 0) Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        /// <summary>Public fields are copied; everything else starts at its initial value.</summary>
        internal static GameObject Copy(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotationZ = source.transform.rotationZ;
            copy.transform.SetParent(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType());
                // Only public fields are copied, and as they stand, so one that refers to an
                // object inside the copied hierarchy still points at the original; Unity also
                // copies serialized private fields and points such references at the copies.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    f.SetValue(made, f.GetValue(c));
                copy.Attach(made);
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        /// <summary>Called when the object goes live.</summary>
        internal virtual void Live() { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Call { target = this, method = methodName, due = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Call { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a method of this behaviour by name, private ones too, if it has one.</summary>
        internal void Send(string method)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo info))
            {
                for (Type t = GetType(); info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), method)] = info;
            }
            try { info?.Invoke(this, null); }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the game goes on.
                Engine.Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        /// <summary>Rotation about z, in degrees.</summary>
        public float rotationZ;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }

        /// <summary>World position: the parent's position plus the local one (no scale or rotation is applied).</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>Keeps the local position.</summary>
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position instead and changes the
            // local one to match.
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Only z is used and x and y are ignored, whereas Unity rotates about all three axes.
        /// </summary>
        public void Rotate(float x, float y, float z) { rotationZ += z; }

        public Transform FindChild(string childName)
        {
            foreach (Transform child in children)
                if (child.gameObject.name == childName && !child.destroyed) return child;
            return null;
        }
    }
}
