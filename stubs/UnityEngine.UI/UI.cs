// Stand-in for Unity's UI components (UnityEngine.UI: Graphic, Text, Image, Button, Slider).
// Headless: nothing is drawn; the host's "screen" command lists what they would show.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
  public class Graphic : MonoBehaviour
  {
    public Color color = Color.white;

    public RectTransform rectTransform
    {
      get { return (RectTransform)transform; }
    }
  }

  public class Text : Graphic
  {
    public string text = "";
  }

  public class Image : Graphic
  {
    public Sprite sprite;
    public float fillAmount = 1;

    public void SetNativeSize()
    {
      if (sprite != null)
      {
        rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
      }
    }
  }

  public class Button : MonoBehaviour
  {
    public class ButtonClickedEvent
    {
      readonly List<Action> listeners = new List<Action>();

      public void AddListener(Action call)
      {
        listeners.Add(call);
      }

      public void Invoke()
      {
        foreach (Action call in listeners.ToArray())
        {
          call();
        }
      }
    }

    public bool interactable = true;

    public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
  }

  public class Slider : MonoBehaviour
  {
    /// <summary>
    /// A plain field here: setting it neither clamps to a range nor raises a change event, unlike
    /// Unity's Slider.value, which does both.
    /// </summary>
    public float value;
  }
}
