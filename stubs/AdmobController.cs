// Stand-in for the ad SDK's AdmobController: no ad network here. It only prints that the
// interstitial showed and answers that it did.
using UnityEngine;

public class AdmobController : MonoBehaviour
{
  static AdmobController instance;

  public static AdmobController Instance
  {
    get { return instance; }
  }

  void Awake()
  {
    instance = this;
    Debug.Log("[ad] SDK manager started");
  }

  public bool ShowLevelWinInterstitial(bool force)
  {
    Debug.Log("[ad] interstitial shown");
    return true;
  }
}
