// Stand-in for the networking plug-in (offline only: Instantiate makes the Resources prefab in this process). Not plug-in code.
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

namespace ExitGames.Client.Photon
{
    // src only imports this namespace.
    internal static class StandIn { }
}

public static class PhotonNetwork
{
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab in Resources named " + prefabName); return null; }
        return Object.Instantiate(prefab, position, rotation) as GameObject;
    }
}
