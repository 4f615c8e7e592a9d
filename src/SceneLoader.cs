using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by name in the background; a second request while one loads is ignored.
/// </summary>
public class SceneLoader : MonoBehaviour {

    AsyncOperation loading;

    public void LoadSceneName(string sceneName) {
        if (loading != null) {
            return;
        }
        loading = SceneManager.LoadSceneAsync(sceneName);
    }
}
