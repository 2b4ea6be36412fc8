/*
 * Central panel that collects completions from the sub-puzzles and runs the level's ending. On
 * start it sets a light camera shake. Each IncreaseMainPanelScore call advances the cross sprite,
 * enables one floor pipe, raises the shake frequency and plays a sound. Reaching panelScore calls
 * EndScene, which escalates the shake, plays the dying sound and starts a timed sequence that
 * shows the hint, enables the scene transitioner and finally stops the shaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class MainPanel : MonoBehaviour
{
    public int panelScore = 3;
    public int currentScore;
    public List<Sprite> crossSprites = new List<Sprite>();
    public GameObject sceneTransitioner;
    public GameObject[] floorPipes;
    public AudioSource correctSound;
    public AudioSource titanDying;
    public string hint;
    private bool solvedPuzzle;

    public void Start()
    {
        Singleton<CameraFollow>.Instance.shakeStrength = 0.1f;
        Singleton<CameraFollow>.Instance.shakeFrequency = 4;
        Singleton<CameraFollow>.Instance.shaking = true;
    }

    public  void IncreaseMainPanelScore(int spriteScore)
    {
        if(!solvedPuzzle)
        {
            GetComponent<SpriteRenderer>().sprite = crossSprites[currentScore];
            // spriteScore is 1-based: a value of 1 enables floorPipes[0].
            floorPipes[spriteScore - 1].SetActive(true);
            Singleton<CameraFollow>.Instance.shakeFrequency += 1;
            currentScore++;
            correctSound.Play();
            // With panelScore 3, the shake frequency rises from 4 to 7 before EndScene sets it to
            // 7.
            if (currentScore == panelScore)
            {
                EndScene();
            }
        }       
    }

    public void EndScene()
    {
        Singleton<CameraFollow>.Instance.shakeStrength = 0.2f;
        Singleton<CameraFollow>.Instance.shakeFrequency = 7f;
        // Once this is set, later calls do nothing, so extra reports never index past
        // crossSprites.
        solvedPuzzle = true;
        titanDying.Play();
        StartCoroutine(Verzoegerung());
        Debug.Log("End of the first Level!");
    }

    IEnumerator Verzoegerung()
    {
        yield return new WaitForSeconds(0.7f);
        Singleton<CameraFollow>.Instance.shakeStrength = 0.3f;
        Singleton<CameraFollow>.Instance.shakeFrequency = 20f;
        Singleton<Monologue>.Instance.ShowHint(hint, 1.5f);
        sceneTransitioner.SetActive(true);      
        yield return new WaitForSeconds(3.4f);
        Singleton<CameraFollow>.Instance.shaking = false;
        yield return null;
    }

}
