/*
 * Holds game settings as static fields, so they persist into the pong scene, where other classes
 * read them; UI buttons call these methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField] private GameObject optionsMenu;

    public static string gameMode;
    public static bool isOption = false;

    public static bool invincible = false;
    public static bool solidalField = true;
    public static bool changeMode = true; 

    /// <summary>
    /// Toggles the options panel's visibility and keeps isOption matching it.
    /// </summary>
    public void OptionMenu()
    {
        if (isOption){
            optionsMenu.SetActive(false);
            isOption = false;
        }
        else{
            optionsMenu.SetActive(true);
            isOption = true;
        }
    }
    
    public void SetBubble()
    {
        GameManager.ball_sound = 0;
    }
    
    public void SetRolling()
    {
        GameManager.ball_sound = 1;
    }

    public void SinglePlayer1()
    {
        // Each mode sets all three flags and the gameMode label written to the CSV. Setting
        // changeMode to true makes the player paddle send its mode message once.
        invincible = true;
        solidalField = true;
        changeMode = true;
        gameMode = "wall_1";
    }
    
    public void SinglePlayer2()
    {
        invincible = true;
        solidalField = false;
        changeMode = true;
        gameMode = "wall_2";
    }

    public void Versus1()
    {
        invincible = false;
        solidalField = true;
        changeMode = true;
        gameMode = "AI_1";
    }

    public void Versus2()
    {
        invincible = false;
        solidalField = false;
        changeMode = true;
        gameMode = "AI_2";
    }

    public void ChangeScene(string sceneName)
    {
        // Behaves the same as MenuManager.ChangeScene.
        if (sceneName == "pong") { GameManager.change_scene = true; }
        SceneManager.LoadScene(sceneName);
    }
}
