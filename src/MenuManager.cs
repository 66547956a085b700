/*
 * Sets a 360×640 window and loads scenes by name, flagging GameManager.change_scene when loading
 * "pong". It can also quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//Permette load/exit dei scenes
public class MenuManager : MonoBehaviour
{
    private void Start()
    {
        Screen.SetResolution(360, 640, false);
    }

    public void ChangeScene(string sceneName)
    {
        if (sceneName == "pong") { GameManager.change_scene = true; }
        SceneManager.LoadScene(sceneName);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
