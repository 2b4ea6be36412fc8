/*
 * The Yarn command push moves this object left by an integer distance; "2" lowers x by 2, and a
 * non-integer argument makes int.Parse throw.
 */
using UnityEngine;
using Yarn.Unity;

public class Push : MonoBehaviour
{
    
    [YarnCommand("push")]
    public void PushBack(string argument)
    {
        int distance = int.Parse(argument.Trim());
        transform.position -= new Vector3(distance, 0);
    }
}
