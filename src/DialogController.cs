/*
 * Gives the game one dialog host, made by the first read of Instance on a new object kept across
 * scene loads. Its Awake puts the overlay under it, and every dialog prefab is made under it too,
 * so all of them outlive scene changes along with the host. Whether a dialog is showing is read
 * from the activeSelf of the cached dialogs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows dialogs by name. Each is made from Resources Prefabs/Dialogs/&lt;name&gt; the first time
/// and reused after; the DialogOverlay is told of each opening and of the last closing.
/// </summary>
public class DialogController : MonoBehaviour
{
    private static DialogController instance = null;
    public static DialogController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                go.name = "DialogController";
                instance = go.AddComponent<DialogController>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    Dictionary<string, Dialog> dialogs = new Dictionary<string, Dialog>();
    GameObject overlay;

    void Awake()
    {
        overlay = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/DialogOverlay"), transform);
    }

    public void ShowDialog(string name)
    {
        Dialog dialog;
        if (!dialogs.TryGetValue(name, out dialog))
        {
            dialog = Instantiate(Resources.Load<GameObject>("Prefabs/Dialogs/" + name), transform).GetComponent<Dialog>();
            dialogs[name] = dialog;
        }
        Debug.Log("show dialog " + name);
        dialog.Show();
        overlay.SendMessage("OnDialogOpened");
    }

    public void HideDialog(string name)
    {
        Dialog dialog;
        if (dialogs.TryGetValue(name, out dialog))
        {
            dialog.gameObject.SetActive(false);
        }
        // Checked after the hide, so closing the last open dialog, or naming one never shown while
        // none is open, sends OnDialogClosed.
        if (!IsDialogShowing())
        {
            overlay.SendMessage("OnDialogClosed");
        }
    }

    public void CloseAllDialogs()
    {
        foreach (Dialog dialog in dialogs.Values)
        {
            dialog.gameObject.SetActive(false);
        }
        overlay.SendMessage("OnDialogClosed");
    }

    public bool IsDialogShowing()
    {
        foreach (Dialog dialog in dialogs.Values)
        {
            if (dialog.gameObject.activeSelf)
            {
                return true;
            }
        }
        return false;
    }
}
