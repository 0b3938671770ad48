/*
 * Loads a scene asynchronously by name while showing an instantiated loading screen, and refuses
 * new requests until the current load has finished.
 */
using System.Collections;
using UnityEngine;


public class SceneChanger : MonoBehaviour
{
    public GameObject loadingScreen;
    public int minLoadingTime = 1;

    private bool loading;
    private string target;
    private AsyncOperation async;
    private  GameObject screen;

    /// <summary>
    /// Set by the first SceneChanger to wake; later ones leave it unchanged.
    /// </summary>
    public static SceneChanger instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void LoadLevel(string levelName)
    {
        // Only null is rejected here; an empty string passes this check.
        if (levelName == null || loading)
        {
            Debug.LogError("[SceneChanger]: No level name provided or still loading");
            return;
        }
        
        loading = true;
        target = levelName;
        screen = Instantiate(loadingScreen);
        StartCoroutine("LoadLevelRoutine");
        
    }

    private IEnumerator LoadLevelRoutine()
    {
        Debug.Log("[SceneChanger]: start loading scene... " + target);
        async = Application.LoadLevelAsync(target);
        // Resumes only once the load is done, so the screen is destroyed and loading cleared
        // afterwards.
        yield return async;

        Debug.Log("[SceneChanger]: loading complete");

        Destroy(screen);
        loading = false;
    }
}
