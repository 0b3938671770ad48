/*
 * Asks SceneTransitionManager to change to nextLevel when a collider tagged Player enters the
 * trigger, or when ForceSceneChange is called directly.
 */
using UnityEngine;

public class SceneChangeTrigger : MonoBehaviour {

    public Scenes.Scene nextLevel;
    
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            ForceSceneChange();
        }
    }
    
    public void ForceSceneChange()
    {
        // Does nothing when nextLevel is already the loaded scene.
        if(Application.loadedLevelName == Scenes.GetSceneName(nextLevel))
            return;
        SceneTransitionManager.Instance.ChangeScene(nextLevel);
    }
}
