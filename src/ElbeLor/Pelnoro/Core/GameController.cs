/*
 * Exposes the last GameController to run Start through the static Instance, which stays null until
 * then; its canvas fields are not used here.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;

namespace ElbeLor.Pelnoro.Core
{
  public class GameController : MonoBehaviour
  {
    static GameController instance = null;

    public GameObject gameCanvas;
    public GameObject gameCanvasInstance;

    public static GameController Instance
    {
      get { return instance; }
    }

    // Use this for initialization
    void Start ()
    {
      instance = this;
    }

  }
}
