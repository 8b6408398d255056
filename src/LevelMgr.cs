/*
 * Switches scenes by name through SceneManager.LoadScene, which replaces the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelMgr : MonoBehaviour
{
    void Start()
    {

    }

    //场景切换
    public void LoadLevel(string pLevelName)
    {
        SceneManager.LoadScene(pLevelName);
    }

    void Update()
    {

    }
}
