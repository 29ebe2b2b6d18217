// Stand-in for the Unity player loop and scene management (Coroutine, WaitForSeconds,
// WaitForFixedUpdate, AsyncOperation, SceneManagement). Headless: the host registers the scenes
// and runs the frames through Engine; each frame takes a fixed 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public sealed class Coroutine
  {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal double due;
    internal AsyncOperation operation;
  }

  public sealed class WaitForSeconds
  {
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
      this.seconds = seconds;
    }
  }

  public sealed class WaitForFixedUpdate
  {
  }

  /// <summary>
  /// Unlike Unity, where progress and isDone are read-only, these are plain fields that any caller
  /// can set.
  /// </summary>
  public class AsyncOperation
  {
    internal int scene;
    internal LoadSceneMode mode;
    internal int step;

    public bool allowSceneActivation = true;
    public float progress;
    public bool isDone;
  }

  /// <summary>
  /// The frames, the live objects and the scenes. The host adds the scenes in build order, loads
  /// the first and runs frames.
  /// </summary>
  public static class Engine
  {
    internal class Invocation
    {
      public MonoBehaviour owner;
      public string method;
      public double due;
      public float repeat;
    }

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    internal static int frame;
    internal static double time;
    internal static string activeScene;

    static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
    static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
    static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
    static List<Component> waking;
    static int pendingScene = -1;

    public static void AddScene(string name, Action build)
    {
      scenes.Add(new KeyValuePair<string, Action>(name, build));
    }

    /// <summary>
    /// Destroys every object, kept ones too, and drops what was scheduled: a new start.
    /// </summary>
    public static void Reset()
    {
      foreach (GameObject go in objects.ToArray())
      {
        if (go.transform.parent == null)
        {
          DestroyNow(go);
        }
      }
      invokes.Clear();
      coroutines.Clear();
      destroys.Clear();
      loads.Clear();
      pendingScene = -1;
    }

    public static IList<GameObject> Objects
    {
      get { return objects.FindAll(o => o.activeInHierarchy); }
    }

    internal static int SceneIndex(string name)
    {
      int index = scenes.FindIndex(s => s.Key == name);
      if (index < 0)
      {
        // An unknown name throws ArgumentException here; Unity's SceneManager logs an error
        // instead and loads nothing.
        throw new ArgumentException("Scene '" + name + "' is not in the build");
      }
      return index;
    }

    internal static void RequestLoad(int index)
    {
      pendingScene = index;
    }

    internal static AsyncOperation LoadAsync(int index, LoadSceneMode mode)
    {
      AsyncOperation op = new AsyncOperation { scene = index, mode = mode };
      loads.Add(op);
      return op;
    }

    public static void LoadScene(string name)
    {
      LoadNow(SceneIndex(name), LoadSceneMode.Single);
    }

    static void LoadNow(int index, LoadSceneMode mode)
    {
      if (mode == LoadSceneMode.Single)
      {
        foreach (GameObject go in objects.ToArray())
        {
          if (go.transform.parent == null && !go.kept)
          {
            DestroyNow(go);
          }
        }
        activeScene = scenes[index].Key;
      }
      // Awake runs once the whole scene is built and wired, as when Unity opens a scene.
      waking = new List<Component>();
      try
      {
        scenes[index].Value();
      }
      finally
      {
        List<Component> built = waking;
        waking = null;
        foreach (Component c in built)
        {
          Awaken(c);
        }
      }
      SceneManager.RaiseSceneLoaded(new Scene(scenes[index].Key), mode);
    }

    public static void Run(float seconds)
    {
      for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
      {
        Frame();
      }
    }

    public static void Frame()
    {
      frame++;
      time = frame / 60.0;
      Input.BeginFrame();
      List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
      foreach (GameObject go in objects.ToArray())
      {
        if (go.activeInHierarchy)
        {
          foreach (Component c in go.components)
          {
            if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && c.awoken)
            {
              behaviours.Add((MonoBehaviour)c);
            }
          }
        }
      }
      foreach (MonoBehaviour b in behaviours)
      {
        if (!b.started && !b.destroyed)
        {
          b.started = true;
          Call(b, "Start", null);
        }
      }
      foreach (MonoBehaviour b in behaviours)
      {
        if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
        {
          Call(b, "Update", null);
        }
      }
      foreach (Coroutine c in coroutines.ToArray())
      {
        if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
        {
          coroutines.Remove(c);
        }
        else if (frame >= c.frame && time >= c.due - 1e-9 && (c.operation == null || c.operation.isDone))
        {
          Step(c);
        }
      }
      foreach (Invocation inv in invokes.ToArray())
      {
        if (inv.owner == null)
        {
          invokes.Remove(inv);
        }
        else if (time >= inv.due - 1e-9)
        {
          if (inv.repeat > 0)
          {
            inv.due += inv.repeat;
          }
          else
          {
            invokes.Remove(inv);
          }
          Call(inv.owner, inv.method, null);
        }
      }
      foreach (KeyValuePair<Object, double> d in destroys.ToArray())
      {
        if (time >= d.Value - 1e-9)
        {
          destroys.Remove(d);
          DestroyNow(d.Key);
        }
      }
      foreach (AsyncOperation op in loads.ToArray())
      {
        // Progress climbs to exactly 0.9 and stays there until activation is allowed.
        if (op.step < 3)
        {
          op.step++;
          // Progress here is three fixed frame steps, 0.3, 0.6 then 0.9, whatever the scene holds,
          // and activation comes on a fourth frame at the earliest; in Unity, progress follows the
          // real loading.
          op.progress = op.step == 3 ? 0.9f : op.step * 0.3f;
        }
        else if (op.allowSceneActivation)
        {
          loads.Remove(op);
          LoadNow(op.scene, op.mode);
          op.progress = 1f;
          op.isDone = true;
        }
      }
      if (pendingScene >= 0)
      {
        int index = pendingScene;
        pendingScene = -1;
        LoadNow(index, LoadSceneMode.Single);
      }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
      Coroutine c = new Coroutine { owner = owner, routine = routine };
      coroutines.Add(c);
      Step(c);
      return c;
    }

    static void Step(Coroutine c)
    {
      bool more;
      try
      {
        more = c.routine.MoveNext();
      }
      catch (Exception e)
      {
        Report(e);
        more = false;
      }
      if (!more)
      {
        coroutines.Remove(c);
        return;
      }
      object yielded = c.routine.Current;
      c.frame = frame + 1;
      // Only WaitForSeconds and AsyncOperation are waited on here; any other yielded value, a
      // Coroutine or nested IEnumerator included, resumes on the next frame, whereas Unity runs a
      // yielded Coroutine to its end before resuming.
      c.due = yielded is WaitForSeconds ? time + ((WaitForSeconds)yielded).seconds : 0;
      c.operation = yielded as AsyncOperation;
    }

    internal static void Awaken(Component c)
    {
      if (waking != null)
      {
        waking.Add(c);
      }
      else if (!c.awoken && c.gameObject.activeInHierarchy && !c.destroyed)
      {
        c.awoken = true;
        Call(c, "Awake", null);
        if (!(c is Behaviour) || IsEnabled(c))
        {
          Call(c, "OnEnable", null);
        }
      }
    }

    static bool IsEnabled(Component c)
    {
      return c is Behaviour && ((Behaviour)c).enabled;
    }

    internal static void ChangeActivity(GameObject go, bool active)
    {
      foreach (Component c in go.components.ToArray())
      {
        if (active)
        {
          if (!c.awoken)
          {
            Awaken(c);
          }
          else if (IsEnabled(c))
          {
            Call(c, "OnEnable", null);
          }
        }
        else if (c.awoken && IsEnabled(c))
        {
          Call(c, "OnDisable", null);
        }
      }
      foreach (Transform child in go.transform.children.ToArray())
      {
        if (child.gameObject.activeSelf)
        {
          ChangeActivity(child.gameObject, active);
        }
      }
    }

    internal static void Destroy(Object obj, float t)
    {
      if (obj != null)
      {
        destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
      }
    }

    static void DestroyNow(Object obj)
    {
      if (obj == null)
      {
        return;
      }
      GameObject go = obj as GameObject;
      if (go == null)
      {
        Component c = (Component)obj;
        End(c, c.gameObject.activeInHierarchy);
        c.gameObject.components.Remove(c);
        return;
      }
      bool active = go.activeInHierarchy;
      foreach (Transform child in go.transform.children.ToArray())
      {
        DestroyNow(child.gameObject);
      }
      foreach (Component c in go.components.ToArray())
      {
        End(c, active);
      }
      go.destroyed = true;
      go.transform.SetParent(null, false);
      objects.Remove(go);
    }

    static void End(Component c, bool active)
    {
      if (c.awoken)
      {
        if (active && IsEnabled(c))
        {
          Call(c, "OnDisable", null);
        }
        Call(c, "OnDestroy", null);
      }
      c.destroyed = true;
    }

    /// <summary>
    /// Deep copy of the object and its children: the public fields, which Unity serializes, are
    /// copied, and references into the copied tree point at the copies.
    /// </summary>
    internal static GameObject Clone(GameObject original, Transform parent)
    {
      Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
      GameObject copy = CopyTree(original, copies);
      foreach (KeyValuePair<Object, Object> pair in copies)
      {
        if (pair.Key is Component && !(pair.Key is Transform))
        {
          for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
          {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
              object value = f.GetValue(pair.Key);
              Object mapped;
              if (value is Object && copies.TryGetValue((Object)value, out mapped))
              {
                value = mapped;
              }
              // Values are assigned as they are, so a List or array field ends up shared by the
              // original and the copy, where Unity's serialized copy gets its own; every public
              // field is copied, [NonSerialized] ones too, and private [SerializeField] fields are
              // not, unlike Unity.
              f.SetValue(pair.Value, value);
            }
          }
        }
      }
      copy.name = original.name + "(Clone)";
      if (parent != null)
      {
        copy.transform.SetParent(parent, false);
      }
      WakeTree(copy);
      return copy;
    }

    static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
    {
      GameObject copy = new GameObject(original.name);
      copy.tag = original.tag;
      copy.SetActive(original.activeSelf);
      copies[original] = copy;
      copies[original.transform] = copy.transform;
      RectTransform from = (RectTransform)original.transform;
      RectTransform to = (RectTransform)copy.transform;
      // Only position, scale and sizeDelta reach the clone's transform; Unity's Instantiate also
      // copies rotation and the other RectTransform values.
      to.localPosition = from.localPosition;
      to.localScale = from.localScale;
      to.sizeDelta = from.sizeDelta;
      foreach (Component c in original.components)
      {
        if (!(c is Transform))
        {
          Component made = (Component)Activator.CreateInstance(c.GetType(), true);
          copy.Attach(made);
          copies[c] = made;
        }
      }
      foreach (Transform child in original.transform.children)
      {
        CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
      }
      return copy;
    }

    static void WakeTree(GameObject go)
    {
      foreach (Component c in go.components.ToArray())
      {
        Awaken(c);
      }
      foreach (Transform child in go.transform.children.ToArray())
      {
        WakeTree(child.gameObject);
      }
    }

    /// <summary>
    /// Calls a script's method by name, private ones and those of base classes included, with no
    /// argument or one. An exception is printed and the frame goes on, as in Unity.
    /// </summary>
    internal static void Call(Component target, string name, object value)
    {
      string key = target.GetType().FullName + "." + name;
      MethodInfo method;
      if (!methods.TryGetValue(key, out method))
      {
        for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
        {
          method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                              m => m.Name == name && m.GetParameters().Length <= 1);
        }
        methods[key] = method;
      }
      if (method == null)
      {
        return;
      }
      try
      {
        method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
      }
      catch (TargetInvocationException e)
      {
        Report(e.InnerException);
      }
    }

    static void Report(Exception e)
    {
      Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }
  }
}

namespace UnityEngine.SceneManagement
{
  public enum LoadSceneMode
  {
    Single,
    Additive,
  }

  /// <summary>
  /// Scene here carries only its name; Unity's Scene also gives buildIndex, path and isLoaded.
  /// </summary>
  public struct Scene
  {
    readonly string sceneName;

    internal Scene(string name)
    {
      sceneName = name;
    }

    public string name
    {
      get { return sceneName; }
    }
  }

  public static class SceneManager
  {
    public static event Action<Scene, LoadSceneMode> sceneLoaded;

    internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
    {
      if (sceneLoaded != null)
      {
        sceneLoaded(scene, mode);
      }
    }

    public static Scene GetActiveScene()
    {
      return new Scene(Engine.activeScene);
    }

    /// <summary>
    /// The scene opens at the end of this frame.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
      Engine.RequestLoad(Engine.SceneIndex(sceneName));
    }

    public static AsyncOperation LoadSceneAsync(string sceneName)
    {
      return Engine.LoadAsync(Engine.SceneIndex(sceneName), LoadSceneMode.Single);
    }

    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
    {
      return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
    }

    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
    {
      return Engine.LoadAsync(sceneBuildIndex, mode);
    }
  }
}
