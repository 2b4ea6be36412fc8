/*
 * Alternates a cow's animation between head-up and head-down at randomized intervals. Update
 * starts one ChangeCowState coroutine whenever none is running, picking a wait from cowUpTime or
 * cowDownTime plus or minus its range. The coroutine waits, flips the Animator's HeadIsUp flag and
 * cowHeadUp, then clears isInLoop so that a later frame schedules the opposite change.
 */
using System.Collections;
using UnityEngine;

public class CowScript : MonoBehaviour
{
    private Animator cowAnim;
    public float timeDownRange;
    public float timeUpRange;
    public float cowDownTime;
    public float cowUpTime;
    public float currentTime;
    public bool cowHeadUp;
    /// <summary>
    /// Stops Update from starting a second coroutine while one is waiting. It is set before the
    /// coroutine's first yield.
    /// </summary>
    private bool isInLoop;
    // Start is called before the first frame update
    void Start()
    {
        cowAnim = GetComponent<Animator>();
        cowHeadUp = false;
        isInLoop = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(!isInLoop && cowHeadUp)
        {
            // Example: with cowUpTime 5 and timeUpRange 2, the wait falls between 3 and 7 seconds.
            currentTime = Random.Range(cowUpTime - timeUpRange, cowUpTime + timeUpRange);
            StartCoroutine(ChangeCowState(currentTime));



        }
        else if(!isInLoop && !cowHeadUp)
        {
            currentTime = Random.Range(cowDownTime - timeDownRange, cowDownTime + timeDownRange);
            StartCoroutine(ChangeCowState(currentTime));
        }
       
    }

    private IEnumerator ChangeCowState(float currentTime)
    {

        isInLoop = true;
        if(cowHeadUp)
        {
            yield return new WaitForSeconds(currentTime);
            cowAnim.SetBool("HeadIsUp", false);
            cowHeadUp = false;
            isInLoop = false;
            yield break;
        }

            yield return new WaitForSeconds(currentTime);
            cowAnim.SetBool("HeadIsUp", true);
            cowHeadUp = true;
            isInLoop = false;

        yield break;


    }


}
