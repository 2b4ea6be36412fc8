/*
 * Asset holding one lighting preset, with fall-off and shadow strength in the 0 to 1 range plus
 * shadow and light ambient colours, which PostProcessLighting blends toward.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Ambience Settings", menuName = "Lighting/Ambience Settings")]
public class AmbienceSettings : ScriptableObject
{
    [Range(0, 1)]
    public float fallOff = 0.5f;

    [Range(0, 1)]
    public float shadowStrength = 0.5f;
    public Color ambientColorShadow = Color.grey;
    public Color ambientColorLight = Color.white;
}
