using UnityEngine;

/// <summary>
/// Parent of the scene's popups, which are its children.
/// </summary>
public class PopupManager : SingletonMonoBehaviour<PopupManager>
{
    public void ClearPopups()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
