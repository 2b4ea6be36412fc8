/*
 * Any interaction resets the player through the Resetter singleton and reports success.
 */
using UnityEngine;

public class DangerousObject : MonoBehaviour, IAction
{
    public bool Execute(GameObject player)
    {
        Singleton<Resetter>.Instance.ResetPlayer();
        return true;
    }
}
