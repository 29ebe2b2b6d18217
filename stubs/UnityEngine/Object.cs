// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform). Headless: nothing is drawn. Only the
// members that the game's scripts or the host call, behaving as Unity documents them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Object
  {
    string objectName;
    internal bool destroyed;

    public virtual string name
    {
      get { return objectName; }
      set { objectName = value; }
    }

    // A destroyed object compares equal to null, as in Unity.
    static bool IsNull(Object o)
    {
      return ReferenceEquals(o, null) || o.destroyed;
    }

    public static bool operator ==(Object a, Object b)
    {
      if (IsNull(a) || IsNull(b))
      {
        return IsNull(a) && IsNull(b);
      }
      return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
      return !(a == b);
    }

    public static T Instantiate<T>(T original) where T : Object
    {
      return Instantiate(original, null);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
      // A Component original becomes null through the cast here, so Engine.Clone is given no
      // object; Unity instead clones the component's whole GameObject and returns the copied
      // component.
      return Engine.Clone(original as GameObject, parent) as T;
    }

    /// <summary>
    /// The rotation argument is ignored in this stub, unlike Unity, which gives the copy that
    /// rotation.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
      T copy = Instantiate(original, null);
      (copy as GameObject).transform.position = position;
      return copy;
    }

    public static void Destroy(Object obj)
    {
      Destroy(obj, 0f);
    }

    public static void Destroy(Object obj, float t)
    {
      Engine.Destroy(obj, t);
    }

    public static void DontDestroyOnLoad(Object target)
    {
      GameObject go = target as GameObject ?? ((Component)target).gameObject;
      go.kept = true;
    }

    public override bool Equals(object other)
    {
      return other is Object && this == (Object)other;
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    // live: in the scene; prefab assets from Resources are not.
    internal bool live;
    internal bool kept;
    bool active = true;
    readonly RectTransform rectTransform = new RectTransform();

    public string tag = "Untagged";

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, true)
    {
    }

    internal GameObject(string name, bool live)
    {
      this.name = name;
      this.live = live;
      Attach(rectTransform);
      if (live)
      {
        Engine.objects.Add(this);
      }
    }

    public Transform transform
    {
      get { return rectTransform; }
    }

    public bool activeSelf
    {
      get { return active; }
    }

    public bool activeInHierarchy
    {
      get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value)
    {
      bool was = activeInHierarchy;
      active = value;
      if (live && was != activeInHierarchy)
      {
        Engine.ChangeActivity(this, value);
      }
    }

    internal void Attach(Component component)
    {
      component.owner = this;
      components.Add(component);
    }

    public T AddComponent<T>() where T : Component
    {
      return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type type)
    {
      Component component = (Component)Activator.CreateInstance(type, true);
      Attach(component);
      if (live)
      {
        Engine.Awaken(component);
      }
      return component;
    }

    public T GetComponent<T>()
    {
      foreach (Component c in components)
      {
        if (c is T && !c.destroyed)
        {
          return (T)(object)c;
        }
      }
      return default(T);
    }

    public T GetComponentInChildren<T>()
    {
      if (!activeInHierarchy && live)
      {
        return default(T);
      }
      T found = GetComponent<T>();
      for (int i = 0; found == null && i < transform.childCount; i++)
      {
        found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
      }
      return found;
    }

    /// <summary>
    /// No active check is made here, unlike Unity, whose GetComponentInParent by default returns
    /// only components on active objects.
    /// </summary>
    public T GetComponentInParent<T>()
    {
      T found = GetComponent<T>();
      return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
    }

    /// <summary>
    /// Calls the named method, private ones included, on every component of this object.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
      foreach (Component c in components.ToArray())
      {
        Engine.Call(c, methodName, value);
      }
    }

    /// <summary>
    /// The name is matched whole here, so a name containing '/' finds only an object named exactly
    /// that; Unity reads such a name as a path through the hierarchy.
    /// </summary>
    public static GameObject Find(string name)
    {
      return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
    }

    public static GameObject FindGameObjectWithTag(string tag)
    {
      return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }
  }

  public class Component : Object
  {
    internal GameObject owner;
    internal bool awoken;
    internal bool started;

    public GameObject gameObject
    {
      get { return owner; }
    }

    public Transform transform
    {
      get { return owner.transform; }
    }

    public override string name
    {
      get { return owner.name; }
      set { owner.name = value; }
    }

    public T GetComponent<T>()
    {
      return owner.GetComponent<T>();
    }
  }

  public class Behaviour : Component
  {
    bool isEnabled = true;

    public bool enabled
    {
      get { return isEnabled; }
      set
      {
        if (value != isEnabled && awoken && gameObject.activeInHierarchy)
        {
          Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
        }
        isEnabled = value;
      }
    }
  }

  public class MonoBehaviour : Behaviour
  {
    public Coroutine StartCoroutine(IEnumerator routine)
    {
      return Engine.StartCoroutine(this, routine);
    }

    public void Invoke(string methodName, float time)
    {
      Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time, repeat = -1 });
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
      Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time, repeat = repeatRate });
    }

    public bool IsInvoking(string methodName)
    {
      return Engine.invokes.Exists(i => i.owner == this && i.method == methodName);
    }

    public void CancelInvoke(string methodName)
    {
      Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }
  }

  public class Transform : Component
  {
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;

    public Transform parent
    {
      get { return parentTransform; }
    }

    /// <summary>
    /// World units are pixels: the position is the parent's position plus the local one.
    /// </summary>
    public Vector3 position
    {
      // The parent's localScale is not applied here, unlike Unity, where a scaled parent also
      // scales its children's offsets.
      get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
      set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
    }

    public int childCount
    {
      get { return children.Count; }
    }

    public void SetParent(Transform p)
    {
      SetParent(p, true);
    }

    public void SetParent(Transform p, bool worldPositionStays)
    {
      Vector3 world = position;
      if (parentTransform != null)
      {
        parentTransform.children.Remove(this);
      }
      parentTransform = p;
      if (p != null)
      {
        p.children.Add(this);
      }
      if (worldPositionStays)
      {
        position = world;
      }
    }

    public Transform Find(string path)
    {
      Transform found = this;
      foreach (string part in path.Split('/'))
      {
        found = found.children.Find(c => c.name == part);
        if (found == null)
        {
          return null;
        }
      }
      return found;
    }

    public Transform GetChild(int index)
    {
      return children[index];
    }

    /// <summary>
    /// A transform with no parent throws NullReferenceException here, unlike Unity, which moves it
    /// to the front of the scene's root objects.
    /// </summary>
    public void SetAsFirstSibling()
    {
      parentTransform.children.Remove(this);
      parentTransform.children.Insert(0, this);
    }
  }

  public class RectTransform : Transform
  {
    public Vector2 sizeDelta;

    /// <summary>
    /// The size from sizeDelta, centred on the pivot.
    /// </summary>
    public Rect rect
    {
      get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
    }
  }
}
