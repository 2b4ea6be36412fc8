/*
 * LightSource components push light Vector4s into a static list. Generate uploads them to a
 * compute shader and reads its per-pixel colours back into a point-filtered texture. That
 * texture's size comes from the camera's orthographic size and the screen aspect. The list is
 * emptied in this component's FixedUpdate while lights refill it in theirs. During a cutscene
 * Generate returns a fixed texture instead; the buffers are created in Start and released in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LightTextureCreator : MonoBehaviour
{
    /// <summary>
    /// Thread group edge used to work out how many groups cover the texture.
    /// </summary>
    private const int THREAD_SIZE = 8;
    /// <summary>
    /// Capacity of lightInfoBuffer, in Vector4 entries.
    /// </summary>
    public const int MAX_LIGHT_COUNT = 128;

    #region Private fields
    /// <summary>
    /// Overwritten in InitTexture from the camera and screen size.
    /// </summary>
    private int textureWidth = 720;
    private int textureHeight = 480;

    private float screenRatio;

    [SerializeField]
    private ComputeShader shader; // Dispatched in texture generation function

    private Texture2D texture; // Generated in Start (InitTexture)
    // Generated in Start (CreateBuffers)
    private ComputeBuffer lightInfoBuffer;
    private ComputeBuffer pixelsBuffer;
    #endregion

    #region Public fields
    public int smoothness = 2;
    [HideInInspector]
    public Transform transform;
    #endregion

    // These are updated every frame, so do not need to get manipulated with
    #region Information for light
    private float[] cameraPosition = new float[2];
    #endregion
    [SerializeField, HideInInspector]
    private Camera camera;

    public Texture2D cutsceneTexture;

    private static List<Vector4> lightSources = new List<Vector4>();

    void Start()
    {
        InitTexture();
        // Buffer sizes come from textureWidth and textureHeight, so InitTexture must run first.
        CreateBuffers();
    }

    private void InitTexture()
    {
        // Gives 64 texels per unit of orthographicSize; ortho 5 gives height 320, and at 1920x1080
        // the width is 320*1920/1080 ≈ 568.9, rounded up to 569.
        float height = 64f * camera.orthographicSize;
        float width = height * Screen.width / Screen.height;
        textureHeight = Mathf.CeilToInt(height);
        textureWidth = Mathf.CeilToInt(width);
        // Prepare texture to send to shader
        texture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.filterMode = FilterMode.Point;
        texture.Apply();
    }

    private void FixedUpdate()
    {
        // Lights must push again every physics step to stay in the list.
        lightSources.Clear();
    }

    public static void PushLightInfo(Vector4 info)
    {
        lightSources.Add(info);
    }


    /// <summary>
    /// Sets the lights, camera position, fall-off, smoothness and texture size on the shader. It
    /// then dispatches kernel 0 and copies the pixel buffer into the texture, which OnRenderImage
    /// uses on each rendered frame.
    /// </summary>
    public Texture2D Generate(float fallOff)
    {
        if (Singleton<GameState>.Instance.currentState == GameState.State.Cutscene)
        {
            return cutsceneTexture;
        }

        // Only the first lightSources.Count entries are rewritten, and lightCount tells the shader
        // how many of them to read.
        lightInfoBuffer.SetData(lightSources.ToArray());
        shader.SetBuffer(0, "lightInfos", lightInfoBuffer);
        shader.SetBuffer(0, "pixels", pixelsBuffer);
        shader.SetInt("lightCount", lightSources.Count);

        shader.SetFloat("orthoSize", camera.orthographicSize); // The size of the texture is dependent on orthographic size

        shader.SetFloat("fallOff", fallOff);

        shader.SetInt("smoothness", smoothness);
        // Holds the position written in the latest LateUpdate.
        shader.SetFloats("cameraPosition", cameraPosition);
        shader.SetFloat("fallOff", fallOff);

        shader.SetInt("texWidth", textureWidth);
        shader.SetInt("texHeight", textureHeight);
        // Rounds up so edge pixels are covered; 569x320 gives 72 by 40 groups.
        int x = Mathf.CeilToInt(textureWidth / (float)THREAD_SIZE);
        int y = Mathf.CeilToInt(textureHeight / (float)THREAD_SIZE);
        shader.Dispatch(0, x, y, 1);

        // One Color of four floats per pixel, matching the 16-byte stride of pixelsBuffer.
        Color[] pixels = new Color[textureWidth * textureHeight];
        pixelsBuffer.GetData(pixels);

        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Buffers are released when the camera goes, by a scene change or on quit.
    /// </summary>
    private void OnDestroy()
    {
        DisposeBuffers();
    }

    public void CreateBuffers()
    {
        lightInfoBuffer = new ComputeBuffer(MAX_LIGHT_COUNT, sizeof(float) * 4);
        // Stride of four floats suits both a Vector4 light entry and a Color pixel.
        pixelsBuffer = new ComputeBuffer(textureWidth * textureHeight, sizeof(float) * 4);
    }

    public void DisposeBuffers()
    {
        lightInfoBuffer.Dispose();
        pixelsBuffer.Dispose();
    }

    private void OnValidate()
    {
        transform = GetComponent<Transform>();
        camera = GetComponent<Camera>();
        // Keeps smoothness at 1 or more.
        smoothness = Mathf.Max(1, smoothness);
    }

    private void LateUpdate()
    {
        UpdateCameraPosition();
    }

    private void UpdateCameraPosition()
    {
        cameraPosition[0] = transform.position.x;
        cameraPosition[1] = transform.position.y;
    }
}
