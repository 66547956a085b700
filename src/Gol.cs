/*
 * Acts as a goal trigger. When a Ball-tagged object enters, a zone with pGol set calls the left
 * paddle's GolPosition and credits the bot; any other zone credits the player.
 */
using UnityEngine;
using TMPro;

public class Gol : MonoBehaviour
{
    public bool pGol;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Ball"))
        {
            if(pGol)
            {
                GameObject.Find("PlayerLeft").GetComponent<Paddle>().GolPosition();
                GameObject.Find("GameManager").GetComponent<GameManager>().BotScored();
            }
            else
            {
                GameObject.Find("GameManager").GetComponent<GameManager>().PlayerScored();
            }
        }
    }
}
