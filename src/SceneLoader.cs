using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by name in the background; a second request while one loads is ignored. With a
/// loadingScene set, the loading scene is shown first and the requested scene loads from there.
/// </summary>
public class SceneLoader : MonoBehaviour
{

    public string loadingScene;

    AsyncOperation loading;

    public void LoadSceneName(string sceneName)
    {
        if (loading != null)
        {
            return;
        }
        if (string.IsNullOrEmpty(loadingScene))
        {
            loading = SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            StartCoroutine(LoadThroughLoadingScene(sceneName));
        }
    }

    // Kept across the first load, so it can ask for the requested scene once the loading scene is in.
    IEnumerator LoadThroughLoadingScene(string sceneName)
    {
        DontDestroyOnLoad(gameObject);
        loading = SceneManager.LoadSceneAsync(loadingScene);
        yield return loading;
        SceneManager.LoadSceneAsync(sceneName);
        Destroy(gameObject);
    }
}
