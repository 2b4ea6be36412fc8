using UnityEngine;

public class PressTrap : MonoBehaviour
{

    /// <summary>
    /// Called from animation events: 0 disables the crushing child and the collider, 1 enables
    /// them. Any other value does nothing.
    /// </summary>
    public void TurnBoxColliderOff(int s) {
        if (s == 0) {
            this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;

        }

        if (s == 1) {
            this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    // Has to be in a script, because it can't be called via Event Trigger -> Has to be called from Animation directly.
    public void playSound() {
        GetComponent<AudioSource>().Play();
    }
}
