using UnityEngine;

/// <summary>
/// Moves the object up and down between minPos and maxPos on its local y axis.
/// </summary>
public class ElectricHandler : MonoBehaviour
{
    public float speed;
    public float currentPos;
    public float maxPos;
    public float minPos;
    public bool moveUp;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        currentPos = transform.localPosition.y;

        // Direction flips only after a bound has been crossed, so the object can overshoot by up
        // to one frame's movement.
        if(currentPos < minPos)
        {
            moveUp = true;
        }
        if (currentPos > maxPos)
        {
            moveUp = false;

        }

        if(moveUp)
        {
           // The speed is in units per second, because it is scaled by deltaTime.
           transform.Translate(0, Time.deltaTime * speed, 0);
        }
        else if(!moveUp)
        {
          transform.Translate(0, Time.deltaTime * -speed, 0);
        }
    }
}
