// Stand-in for Unity's Resources: reads the game's src/Resources as copied beside the assembly.
// path.json loads as a TextAsset, path.prefab as a GameObject (one object a line, two spaces of
// indent a level: "Name Component ... tag=T size=WxH Type.field=Child/Path"). Art and sound are
// missing: a Sprite or AudioClip load returns a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
  public static class Resources
  {
    static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

    public static Object Load(string path)
    {
      return Load<Object>(path);
    }

    public static T Load<T>(string path) where T : Object
    {
      Object asset;
      if (!loaded.TryGetValue(typeof(T).Name + ":" + path, out asset))
      {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip))
        {
          asset = (Object)Activator.CreateInstance(typeof(T));
          asset.name = path;
        }
        else if (File.Exists(file + ".json"))
        {
          asset = new TextAsset { name = path, text = File.ReadAllText(file + ".json") };
        }
        else if (File.Exists(file + ".prefab"))
        {
          asset = ReadPrefab(File.ReadAllLines(file + ".prefab"));
        }
        loaded[typeof(T).Name + ":" + path] = asset;
      }
      return asset as T;
    }

    static GameObject ReadPrefab(string[] lines)
    {
      List<GameObject> levels = new List<GameObject>();
      List<string[]> links = new List<string[]>();
      foreach (string line in lines)
      {
        if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
        {
          continue;
        }
        int depth = (line.Length - line.TrimStart().Length) / 2;
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject go = new GameObject(words[0], false);
        if (depth > 0)
        {
          go.transform.SetParent(levels[depth - 1].transform, false);
        }
        levels.RemoveRange(depth, levels.Count - depth);
        levels.Add(go);
        for (int i = 1; i < words.Length; i++)
        {
          string[] pair = words[i].Split('=');
          if (pair[0] == "tag")
          {
            go.tag = pair[1];
          }
          else if (pair[0] == "size")
          {
            string[] size = pair[1].Split('x');
            ((RectTransform)go.transform).sizeDelta = new Vector2(float.Parse(size[0], CultureInfo.InvariantCulture), float.Parse(size[1], CultureInfo.InvariantCulture));
          }
          else if (pair.Length == 2)
          {
            links.Add(new string[] { PathOf(go), pair[0], pair[1] });
          }
          else
          {
            go.AddComponent(ComponentType(words[i]));
          }
        }
      }
      GameObject root = levels[0];
      foreach (string[] link in links)
      {
        Link(root, link[0], link[1], link[2]);
      }
      return root;
    }

    static string PathOf(GameObject go)
    {
      string path = "";
      for (Transform t = go.transform; t.parent != null; t = t.parent)
      {
        path = path.Length == 0 ? t.name : t.name + "/" + path;
      }
      return path;
    }

    /// <summary>
    /// Type.field=path sets that component's field to the object at the path under the root, or
    /// to its component of the field's type; a field of another type takes the value itself.
    /// </summary>
    static void Link(GameObject root, string ownerPath, string member, string value)
    {
      string[] parts = member.Split('.');
      Transform owner = ownerPath.Length == 0 ? root.transform : root.transform.Find(ownerPath);
      Component component = owner.gameObject.components.Find(c => c.GetType().Name == parts[0]);
      FieldInfo field = component.GetType().GetField(parts[1]);
      if (typeof(Object).IsAssignableFrom(field.FieldType))
      {
        GameObject target = root.transform.Find(value).gameObject;
        field.SetValue(component, field.FieldType == typeof(GameObject) ? (object)target : target.components.Find(c => field.FieldType.IsInstanceOfType(c)));
      }
      else
      {
        field.SetValue(component, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
      }
    }

    static Type ComponentType(string name)
    {
      Type type = Array.Find(typeof(Object).Assembly.GetTypes(), t => t.Name == name && typeof(Component).IsAssignableFrom(t));
      if (type == null)
      {
        throw new ArgumentException("No component type " + name);
      }
      return type;
    }
  }
}
