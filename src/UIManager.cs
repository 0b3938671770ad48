using UnityEngine;

/// <summary>
/// Parent of the scene's UI; makes the player UI once the player is spawned.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    public GameObject playerUIPrefab;

    public void CreatePlayerUI()
    {
        if (playerUIPrefab == null)
        {
            Utils.DebugLogWarning(gameObject, "No player UI prefab set.");
            return;
        }

        GameObject ui = Instantiate(playerUIPrefab);
        ui.transform.SetParent(transform, false);
    }
}
