/*
 * Eagerly created plain-C# singleton that sends ChangeScene calls through the Loading scene.
 * ChangeScene records the current and target scenes, then loads Loading, where AsyncLoading reads
 * NextScene to pick its background and load the target.
 */
using UnityEngine;

/// <summary>
/// Singleton class that manages scene transition.
/// </summary>
public class SceneTransitionManager
{
    private Scenes.Scene lastScene;
    private Scenes.Scene nextScene;

    private static SceneTransitionManager instance = new SceneTransitionManager();

    public static SceneTransitionManager Instance
    {
        get
        {
            return instance;
        }
    }

    public Scenes.Scene LastScene
    {
        get
        {
            return lastScene;
        }
    }

    public string LastSceneName
    {
        get
        {
            return Scenes.GetSceneName(lastScene);
        }
    }

    public Scenes.Scene NextScene
    {
        get
        {
            return nextScene;
        }
    }

    public string NextSceneName
    {
        get
        {
            return Scenes.GetSceneName(nextScene);
        }
    }

    public void ChangeScene(Scenes.Scene nextLevel)
    {
        // None is ignored: lastScene and nextScene stay unchanged and no load starts.
        if (nextLevel == Scenes.Scene.None)
        {
            return;
        }

        lastScene = Scenes.SceneByName(Application.loadedLevelName);
        nextScene = nextLevel;

        Application.LoadLevel(Scenes.GetSceneName(Scenes.Scene.Loading));
    }
}
