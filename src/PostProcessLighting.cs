/*
 * Image effect that blits the screen through a lighting material. It feeds the material the
 * LightTextureCreator texture and ambience values that blend toward currentSettings.
 * ChangeSettings starts a countdown, and Update calls UpdateSettings each frame while it runs, or
 * every frame in the editor. FadeInColor and FadeOutColor are coroutines that animate a
 * full-screen fade strength.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(LightTextureCreator))]
public class PostProcessLighting : Singleton<PostProcessLighting>
{
    public Shader lightingShader;
    private Material lightingMaterial;

    public AmbienceSettings currentSettings;

    // Other references
    [SerializeField, HideInInspector]
    private LightTextureCreator textureCreator;

    //animation fields 
    private float updateTime;
    /// <summary>
    /// Remaining blend time in seconds; zero means no blend is running.
    /// </summary>
    private float currentUpdateTime;
    private float currentShadowStrength;
    private Color currentAmbientShadow;
    private Color currentAmbientLight;
    private float currentFallOff;

    private void Start()
    {
        lightingMaterial = new Material(lightingShader);
        UpdateSettings();
    }

    private void Update()
    {
        if(currentUpdateTime > 0 || !Application.isPlaying)
        {
            UpdateSettings();
        }
    }

    public void ChangeSettings(AmbienceSettings newSettings, float updateTime = 0)
    {
        this.updateTime = updateTime;
        currentUpdateTime = updateTime;
        currentSettings = newSettings;
    }

    private void UpdateSettings()
    {
        // In the editor the countdown is forced to 0, so edits to the settings show at once.
        if (!Application.isPlaying) {
            ChangeSettings(currentSettings, 0);
        }

        // Lerp clamps the remaining time to 0..1 as t, where 1 keeps the current value. A 3-second
        // blend holds for 2 seconds, then with 0.5 seconds left each frame moves halfway toward
        // the target.
        currentShadowStrength = Mathf.Lerp(currentSettings.shadowStrength, currentShadowStrength, currentUpdateTime);
        currentAmbientLight  = Color.Lerp(currentSettings.ambientColorLight, currentAmbientLight, currentUpdateTime);
        currentAmbientShadow = Color.Lerp(currentSettings.ambientColorShadow, currentAmbientShadow, currentUpdateTime);
        currentFallOff = Mathf.Lerp(currentSettings.fallOff, currentFallOff, currentUpdateTime);

        // Fall-off is not set on the material; OnRenderImage passes it to Generate.
        lightingMaterial.SetFloat("_ShadowStr", currentShadowStrength);
        lightingMaterial.SetColor("_AmbientShadow", currentAmbientShadow);
        lightingMaterial.SetColor("_AmbientLight", currentAmbientLight);

        if(currentUpdateTime != 0)
        {
            currentUpdateTime -= Time.deltaTime;
        }
        // On passing zero, clamps and runs once more with t 0, which snaps every value to its
        // target.
        if(currentUpdateTime < 0) {
            currentUpdateTime = 0;
            UpdateSettings();
        }
    }

    /// <summary>
    /// Fade strength rises linearly from 0 to 1 over fadeTime, one step per frame; with a fadeTime
    /// of 0 the loop is skipped and the strength stays 0.
    /// </summary>
    public IEnumerator FadeInColor(Color fadeColor, float fadeTime)
    {
        lightingMaterial.SetColor("_FadeColor", fadeColor);
        lightingMaterial.SetFloat("_FadeStrength", 0);
        float time = 0f;

        while (time < fadeTime)
        {
            time += Time.deltaTime;
            lightingMaterial.SetFloat("_FadeStrength", Mathf.Clamp(time/fadeTime, 0, 1));
            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Mirror of FadeInColor, from 1 down to 0; with a fadeTime of 0 the strength stays 1.
    /// </summary>
    public IEnumerator FadeOutColor(Color fadeColor, float fadeTime)
    {
        lightingMaterial.SetColor("_FadeColor", fadeColor);
        lightingMaterial.SetFloat("_FadeStrength", 1);
        float time = fadeTime;
        while (time > 0)
        {
            time -= Time.deltaTime;
            lightingMaterial.SetFloat("_FadeStrength", Mathf.Clamp(time / fadeTime, 0, 1));
            yield return new WaitForEndOfFrame();
        }
    }


    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The light texture is regenerated once for every rendered image.
        lightingMaterial.SetTexture("_LightTex", textureCreator.Generate(currentFallOff));
        Graphics.Blit(source, destination, lightingMaterial);
    }

    private void OnValidate()
    {
        textureCreator = GetComponent<LightTextureCreator>();
    }
    private void Reset()
    {
        textureCreator = GetComponent<LightTextureCreator>();
        // Applies the settings with no blend when the component is reset.
        ChangeSettings(currentSettings, 0);
    }
}
