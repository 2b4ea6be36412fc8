/*
 * Sends an ambience preset and a blend time to the PostProcessLighting singleton. This happens
 * once in Start, unless the current area state exists and is marked healed, and again whenever
 * another component calls UpdateSettings.
 */
using UnityEngine;

public class AmbienceController : MonoBehaviour
{
    private float updateTime = 1f;

    public AmbienceSettings settings;

    private void Start()
    {
        
        if(GeneralAreaState.CurrentAreaState != null)
        {
            if (!GeneralAreaState.CurrentAreaState.isHealed) {
                UpdateSettings(-1);
            }
        }
        else
        {
            UpdateSettings(-1);
        }
        
    }

    /// <summary>
    /// Passing -1 or null keeps the stored value, so a call with no arguments resends the current
    /// settings and time; for example, UpdateSettings(3) keeps the settings and blends over 3
    /// seconds.
    /// </summary>
    public void UpdateSettings(float _updateTime = -1, AmbienceSettings _settings = null)
    {
        if (_updateTime != -1) {
            updateTime = _updateTime;
        }
        if(_settings != null) {
            settings = _settings;
        }
        Singleton<PostProcessLighting>.Instance.ChangeSettings(settings, updateTime);
    }
}
