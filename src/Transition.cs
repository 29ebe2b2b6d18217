using UnityEngine;

/// <summary>
/// The fade between scenes. One object, found by its tag, kept across scene loads.
/// </summary>
public class Transition : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void PlayFadeInAnim()
    {
        GetComponent<Animator>().Play("FadeIn");
    }

    public void PlayFadeOutAnim()
    {
        GetComponent<Animator>().Play("FadeOut");
    }
}
