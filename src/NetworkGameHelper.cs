/*
 * Spawns a prefab over the network with PhotonNetwork.Instantiate, which receives only the
 * prefab's name, so that name must be resolvable by Photon; the four-argument form passes no
 * instantiation data.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public static class NetworkGameHelper {

    public static GameObject Instantiate(GameObject go, Vector3 position, Quaternion rotation, int group)
    {
        return Instantiate(go, position, rotation, group, null);
    }

    public static GameObject Instantiate(GameObject go, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return PhotonNetwork.Instantiate(go.name, position, rotation, group, data);
    }
}
