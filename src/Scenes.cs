/*
 * Maps the Scene enum to the scene names used when loading, and names back to enum values.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class Scenes {

    private static Dictionary<Scene, string> sceneNames = new Dictionary<Scene, string>
    {
        { Scene.None, string.Empty },
        { Scene.Login, "LoginScene" },
        { Scene.Loading, "LoadingScene" },
        { Scene.Upi, "UpiScene" },
        { Scene.Restaurant, "RestaurantScene" },
        { Scene.Home, "HomeScene" },
        { Scene.BurgerMaker, "BurgerMaker" },
        { Scene.LafiaScene, "LafiaScene"}
    };

    public static string GetSceneName(Scene scene)
    {
        if (sceneNames.ContainsKey(scene))
            return sceneNames[scene];
        return string.Empty;
    }

    public static Scene SceneByName(string sceneName)
    {
        // A name with no match yields a default pair whose Key is the enum's zero value,
        // Scene.None; an empty string also maps to None.
        return sceneNames.FirstOrDefault(x => x.Value == sceneName).Key;
    }

    public enum Scene
    {
        None,
        Login,
        Loading,
        Upi,
        Restaurant,
        Home,
        BurgerMaker,
        LafiaScene
    }
}
