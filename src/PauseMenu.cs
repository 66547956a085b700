/*
 * Escape toggles a pause menu that freezes game time and tells a local OSC audio receiver to stop
 * or start; buttons call quit, audio reset and an options panel toggle, with pause and option
 * state kept in static flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using OscCore;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject optionsMenu;
    private OscClient Client = new OscClient("127.0.0.1", 7000);
    public static bool isPause;
    public static bool isOption;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }

    public void ResumeGame()
    {
        pauseMenu.SetActive(false);
        // A time scale of 0 freezes physics and time-based movement; 1 restores normal speed.
        Time.timeScale = 1f;
        isPause = false;

        Client.Send("/audio/start", 1);
    }

    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        Time.timeScale = 0f;
        isPause = true;

        Client.Send("/audio/stop", 0);
    }

    public void QuitGame()
    {
        Client.Send("/audio/reset", 1);
        Application.Quit();
    }

    public void OptionMenu()
    {
        // Each call flips the options panel between shown and hidden.
        if (isOption)
        {
            optionsMenu.SetActive(false);
            isOption = false;
        }
        else
        {
            optionsMenu.SetActive(true);
            isOption = true;
        }
    }

    public void AudioReset()
    {
        
        Client.Send("/audio/reset", 1);
    }
    
}
