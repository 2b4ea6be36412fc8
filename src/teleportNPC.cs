/*
 * The Yarn command teleport moves this object to teleportToPosition's position, ignoring its
 * arguments.
 */
using UnityEngine;
using Yarn.Unity;

public class teleportNPC : MonoBehaviour
{
    public Transform teleportToPosition;

    [YarnCommand("teleport")]

    public void teleport(string[] argument = null)
    {
        transform.position = teleportToPosition.position;
    }
}
