using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides the item image during cutscenes and scene transitions and recovers it afterwards.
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
    else if (isHidden)
    {
      Recover();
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
