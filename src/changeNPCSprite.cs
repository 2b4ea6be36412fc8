/*
 * The Yarn command changeNPCSprite sets this SpriteRenderer's sprite to newSprite, ignoring its
 * argument.
 */
using UnityEngine;
using Yarn.Unity;

public class changeNPCSprite : MonoBehaviour
{
    public Sprite newSprite;

    private SpriteRenderer thisSprite;

    [YarnCommand("changeNPCSprite")]

    public void changePic(string argument)
    {
        thisSprite = GetComponent<SpriteRenderer>();
        thisSprite.sprite = newSprite;
    }
    
}
