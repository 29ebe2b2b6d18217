using UnityEngine;

/// <summary>
/// Base of every dialog that DialogController shows.
/// </summary>
public class Dialog : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
}
