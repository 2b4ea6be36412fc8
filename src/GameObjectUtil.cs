using UnityEngine;

public class GameObjectUtil
{
  /// <summary>
  /// This way to get ID is not 100% safe, allows objects with the same name and position
  /// </summary>
  public static int GeneratePersistentID(GameObject gameObject)
  {
    // Alternating sum of the name's characters, plus half the scaled squared distance from the
    // origin.
    var id = 0;
    for (var i = 0; i < gameObject.name.Length; i++)
    {
      // Add or subtract depending upon whether the character is in an odd or even position.
      if (i % 2 == 0)
      {
        id += gameObject.name[i];
      }
      else
      {
        id -= gameObject.name[i];
      }
    }

    var positionId = (long)(gameObject.transform.position.sqrMagnitude * 1000000);
    // For example, "ab" at (1,0,0) gives 97-98 = -1, plus 1000000 * 0.5, so 499999. Far from the
    // origin the half wraps around instead of stopping at the largest int.
    id += (int)(long)(positionId * 0.5);

    return id;
  }
}
