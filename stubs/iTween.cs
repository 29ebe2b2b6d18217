// Stand-in for the iTween animation library, written from the game's calls: MoveTo and ScaleTo
// move or scale an object over "time" (or distance / "speed") in a coroutine, then send the
// "oncomplete" message with "oncompleteparams" to "oncompletetarget" (the object itself by default).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
  public enum EaseType
  {
    linear,
    easeOutBack,
  }

  public static Hashtable Hash(params object[] args)
  {
    Hashtable hash = new Hashtable();
    for (int i = 0; i + 1 < args.Length; i += 2)
    {
      hash[args[i]] = args[i + 1];
    }
    return hash;
  }

  public static void MoveTo(GameObject target, Hashtable args)
  {
    Launch(target, args, "position");
  }

  public static void ScaleTo(GameObject target, Hashtable args)
  {
    Launch(target, args, "scale");
  }

  static void Launch(GameObject target, Hashtable args, string property)
  {
    iTween tween = target.AddComponent<iTween>();
    tween.StartCoroutine(tween.Animate(args, property));
  }

  IEnumerator Animate(Hashtable args, string property)
  {
    bool local = args.ContainsKey("isLocal") && (bool)args["isLocal"];
    Vector3 from = property == "scale" ? transform.localScale : local ? transform.localPosition : transform.position;
    Vector3 to = (Vector3)args[property];
    float duration = args.ContainsKey("time") ? (float)args["time"] : Vector3.Distance(from, to) / (float)args["speed"];
    bool back = args.ContainsKey("easeType") && (EaseType)args["easeType"] == EaseType.easeOutBack;

    for (float t = 0; t < duration; t += Time.deltaTime)
    {
      Apply(property, local, from + (to - from) * Ease(back, t / duration));
      yield return null;
    }
    Apply(property, local, to);

    if (args.ContainsKey("oncomplete"))
    {
      GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
      receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
    }
    Destroy(this);
  }

  static float Ease(bool back, float t)
  {
    if (!back)
    {
      return t;
    }
    // Overshoots a little past the end, then settles.
    const float s = 1.70158f;
    t -= 1;
    return t * t * ((s + 1) * t + s) + 1;
  }

  void Apply(string property, bool local, Vector3 value)
  {
    if (property == "scale")
    {
      transform.localScale = value;
    }
    else if (local)
    {
      transform.localPosition = value;
    }
    else
    {
      transform.position = value;
    }
  }
}
