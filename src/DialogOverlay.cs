/*
 * Shows or hides the Image on the same object: hidden on every scene load and on OnDialogClosed,
 * shown on OnDialogOpened, with the scene-load handler attached only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DialogOverlay : MonoBehaviour
{
    Image overlay;

    void Awake()
    {
        // Cached in Awake, which runs before OnEnable registers the handler that uses it.
        overlay = GetComponent<Image>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        overlay.enabled = false;
    }

    void OnDialogOpened()
    {
        overlay.enabled = true;
    }

    void OnDialogClosed()
    {
        overlay.enabled = false;
    }

    void OnDestroy()
    {
    }
}
