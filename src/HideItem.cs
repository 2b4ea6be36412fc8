using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides the item image once during cutscenes and scene transitions. Recover is not called here.
/// </summary>
public class HideItem : MonoBehaviour
{
  public Image itemImage;

  bool storedState;
  bool isHidden;

  void FixedUpdate()
  {
    if (Singleton<GameState>.Instance.currentState == GameState.State.Cutscene || Singleton<GameState>.Instance.currentState == GameState.State.SceneTransition)
    {
      if (!isHidden)
      {
        Hide();
      }
    }
  }

  void Hide()
  {
    isHidden = true;
    // The enabled state is remembered so Recover can put it back.
    storedState = itemImage.enabled;
    itemImage.enabled = false;
  }

  void Recover()
  {
    isHidden = false;
    itemImage.enabled = storedState;
  }
}
