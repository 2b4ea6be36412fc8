/*
 * Switches a saw trap's first child on and off, plays its sound, and sorts its sprite in front of
 * or behind the player.
 */
using UnityEngine;

public class SawTrap : MonoBehaviour
{
    GameObject player;

    public void TurnBoxColliderOff(int s)
    {
        // 0 deactivates the first child and 1 activates it; any other value changes nothing.
        if (s == 0) 
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }

        if (s == 1)
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    public void playSound()
    {
        GetComponent<AudioSource>().Play();
    }

    public void Update()
    {
        // Looks the player up every frame. When the player is lower on screen the saw sorts at
        // -56, otherwise at -54.
        player = GameObject.FindWithTag("Player");
        if(player.GetComponent<Transform>().position.y < GetComponent<Transform>().position.y)
        {
            GetComponent<SpriteRenderer>().sortingOrder = -56;
        } else
        {
            GetComponent<SpriteRenderer>().sortingOrder = -54;
        }
    }
}
