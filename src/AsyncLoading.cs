/*
 * Runs in the loading scene: Awake shows a background sprite for the scene that
 * SceneTransitionManager says comes next, and Start then begins loading that scene asynchronously.
 * The scene-to-image table feeds GetSceneBackground.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AsyncLoading : MonoBehaviour
{
    public Image background;

    private static Dictionary<Scenes.Scene, string> sceneBackground = new Dictionary<Scenes.Scene, string>() { { Scenes.Scene.None, "loading_screen_Upi" },
                                                                                                           { Scenes.Scene.Upi, "loading_screen_Upi" },
                                                                                                           { Scenes.Scene.Restaurant, "loading_screen_Restaurant" },
                                                                                                           { Scenes.Scene.BurgerMaker, "loading_screen_Restaurant" }};

    private void Awake()
    {
        // Awake runs before Start, so the background is in place before loading begins.
        background.sprite = GetSceneBackground(SceneTransitionManager.Instance.NextScene);
    }

    private void Start()
    {
        Application.LoadLevelAsync(SceneTransitionManager.Instance.NextSceneName);
    }

    public static Sprite GetSceneBackground(Scenes.Scene scene)
    {
        string filename = string.Empty;

        // A scene missing from the table falls back to the None entry. For example,
        // Scenes.Scene.Loading is not a key, so it gets the Upi image.
        if (sceneBackground.ContainsKey(scene))
        {
            filename = sceneBackground[scene];
        }
        else
        {
            filename = sceneBackground[Scenes.Scene.None];
        }

        return (Sprite)Resources.Load(filename, typeof(Sprite));
    }
}
