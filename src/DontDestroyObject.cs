/*
 * Keeps this object alive across scene loads until Woody is freed, then destroys this component
 * once the flag is seen set.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour
{
    void Start()
    {
        if (!(GeneralAreaState.CurrentAreaState as JointsAreaState).woodyIsFree) {
            DontDestroyOnLoad(this.gameObject);
        }    
    }

    void Update() {
        if ((GeneralAreaState.CurrentAreaState as JointsAreaState).woodyIsFree) {
            Destroy(this);
        }
    }
}
