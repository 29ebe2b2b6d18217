// Stand-in for the Unity engine's value types, static services and built-in components (Vector2,
// Vector3, Quaternion, Color, Rect, Mathf, Time, Debug, Screen, Application, Input, Camera,
// Canvas, Animator, ParticleSystem, AudioSource, assets, JsonUtility). Headless: nothing is drawn
// and no sound is played; a playing sound prints its clip's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SceneManagement;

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

    public static implicit operator Vector2(Vector3 v)
    {
      return new Vector2(v.x, v.y);
    }

    public static implicit operator Vector3(Vector2 v)
    {
      return new Vector3(v.x, v.y, 0);
    }

    public override string ToString()
    {
      return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")";
    }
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

    public static Vector3 zero
    {
      get { return new Vector3(0, 0, 0); }
    }

    public static Vector3 one
    {
      get { return new Vector3(1, 1, 1); }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator *(Vector3 a, float d)
    {
      return new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
      Vector3 d = a - b;
      return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    public override string ToString()
    {
      return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
    }
  }

  public struct Quaternion
  {
    public static Quaternion identity
    {
      get { return new Quaternion(); }
    }
  }

  public struct Color
  {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color green { get { return new Color(0, 1, 0, 1); } }
    public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
    public static Color red { get { return new Color(1, 0, 0, 1); } }
  }

  public struct Rect
  {
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float x, float y, float width, float height)
    {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }
  }

  public static class Mathf
  {
    public const float PI = (float)Math.PI;

    public static float Sin(float f)
    {
      return (float)Math.Sin(f);
    }

    public static float Cos(float f)
    {
      return (float)Math.Cos(f);
    }

    public static float Lerp(float a, float b, float t)
    {
      t = Math.Clamp(t, 0f, 1f);
      return a + (b - a) * t;
    }

    public static int RoundToInt(float f)
    {
      return (int)Math.Round(f);
    }
  }

  public static class Time
  {
    public static float deltaTime
    {
      // A fixed step of one sixtieth of a second here, unlike Unity, which gives the time the last
      // frame took.
      get { return 1f / 60f; }
    }

    public static float fixedDeltaTime
    {
      get { return 0.02f; }
    }
  }

  public static class Debug
  {
    public static void Log(object message)
    {
      Console.WriteLine(message);
    }
  }

  public static class Screen
  {
    public static int width = 720;
    public static int height = 1280;

    /// <summary>
    /// The fullscreen argument is ignored here.
    /// </summary>
    public static void SetResolution(int w, int h, bool fullscreen)
    {
      width = w;
      height = h;
    }
  }

  public static class Application
  {
    /// <summary>
    /// The folder that PERSISTENT_DATA_PATH names, else the working directory.
    /// </summary>
    public static string persistentDataPath
    {
      get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Directory.GetCurrentDirectory(); }
    }

    public static AsyncOperation LoadLevelAsync(int index)
    {
      return SceneManager.LoadSceneAsync(index);
    }

    public static AsyncOperation LoadLevelAsync(string name)
    {
      return SceneManager.LoadSceneAsync(name);
    }
  }

  public enum KeyCode
  {
    Escape,
  }

  /// <summary>
  /// The host sets the keys and the mouse for the next frame.
  /// </summary>
  public static class Input
  {
    static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
    static bool held;
    static bool wasHeld;
    static bool lastHeld;

    public static Vector3 mousePosition;

    public static void PressKey(KeyCode key)
    {
      pressed.Add(key);
    }

    public static void SetMouse(Vector3 position, bool buttonHeld)
    {
      mousePosition = position;
      held = buttonHeld;
    }

    internal static void BeginFrame()
    {
      down.Clear();
      down.UnionWith(pressed);
      pressed.Clear();
      wasHeld = lastHeld;
      lastHeld = held;
    }

    public static bool GetKeyDown(KeyCode key)
    {
      return down.Contains(key);
    }

    /// <summary>
    /// Only button 0 is tracked in this stub, so other buttons always give false, unlike Unity.
    /// </summary>
    public static bool GetMouseButtonDown(int button)
    {
      return button == 0 && lastHeld && !wasHeld;
    }

    public static bool GetMouseButton(int button)
    {
      return button == 0 && lastHeld;
    }

    public static bool GetMouseButtonUp(int button)
    {
      return button == 0 && !lastHeld && wasHeld;
    }
  }

  public class Camera : Behaviour
  {
    /// <summary>
    /// The active camera tagged MainCamera.
    /// </summary>
    public static Camera main
    {
      get
      {
        // Whether the camera is enabled is not checked here, unlike Unity, which returns the first
        // enabled camera so tagged.
        GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
        return go == null ? null : go.GetComponent<Camera>();
      }
    }

    public int pixelWidth
    {
      get { return Screen.width; }
    }

    public int pixelHeight
    {
      get { return Screen.height; }
    }

    /// <summary>
    /// World units are pixels with the origin at the screen's centre.
    /// </summary>
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
      return new Vector3(position.x + pixelWidth / 2f, position.y + pixelHeight / 2f, position.z);
    }
  }

  public static class RectTransformUtility
  {
    /// <summary>
    /// cam is ignored and the result is always true here, unlike Unity, which projects through a
    /// given camera and returns false when the point misses the rectangle's plane.
    /// </summary>
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
      Vector3 world = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0);
      localPoint = world - rect.position;
      return true;
    }
  }

  public class Canvas : Behaviour
  {
    public Camera worldCamera;
    public string sortingLayerName;
  }

  public class Animator : Behaviour
  {
    public string state;

    public void Play(string stateName)
    {
      state = stateName;
    }
  }

  public class ParticleSystem : Component
  {
    public class MainModule
    {
      public float duration = 1f;
    }

    public MainModule main = new MainModule();
  }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public bool loop;

    public void Play()
    {
      Debug.Log("[sound] " + clip.name + (loop ? " (loop)" : ""));
    }
  }

  public class AudioClip : Object
  {
  }

  public class Sprite : Object
  {
    public Rect rect;
  }

  public class TextAsset : Object
  {
    public string text;
  }

  public static class JsonUtility
  {
    /// <summary>
    /// System.Text.Json also writes and reads public properties and skips private fields marked
    /// SerializeField, unlike Unity's JsonUtility, which handles serialized fields only.
    /// </summary>
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static T FromJson<T>(string json)
    {
      return JsonSerializer.Deserialize<T>(json, options);
    }

    public static string ToJson(object obj)
    {
      return JsonSerializer.Serialize(obj, obj.GetType(), options);
    }
  }
}
