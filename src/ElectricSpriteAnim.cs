/*
 * Flickers a SpriteRenderer through a list of sprites in random order, switching every
 * timeBetweenFrames seconds and never showing the same index twice in a row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElectricSpriteAnim : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();
    private SpriteRenderer spr;
    public int currentFrame;
    private int oldFrame;
    private int listSize;
    public float timeBetweenFrames;
    private float currentTimer;

    // Start is called before the first frame update
    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
        listSize = sprites.Count;
        currentTimer = timeBetweenFrames;
        // Only the first interval is jittered, by up to 0.02 seconds, so instances started
        // together drift apart. Later intervals use timeBetweenFrames exactly.
        currentTimer = Random.Range(currentTimer - 0.02f, currentTimer + 0.02f);

    }

    // Update is called once per frame
    void Update()
    {
        currentTimer -= Time.deltaTime;
        if(currentTimer < 0)
        {
            RenderSprite();
            currentTimer = timeBetweenFrames;
        }
        
    }

    public void RenderSprite()
    {
        // Redraws until the index differs from the last one shown. The integer Random.Range
        // excludes listSize, so the index stays inside the list.
        while(oldFrame == currentFrame)
        {
            currentFrame = Random.Range(0, listSize);
        }

        spr.sprite = sprites[currentFrame];
        oldFrame = currentFrame;


    }
}
