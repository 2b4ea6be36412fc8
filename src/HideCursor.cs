using UnityEngine;

/// <summary>
/// Hides the system cursor because our game uses its own cursor.
/// </summary>
public class HideCursor : MonoBehaviour
{
  void Start()
  {
    // Locking also keeps the cursor centred in the window.
    Cursor.visible = false;
    Cursor.lockState = CursorLockMode.Locked;
  }
}
