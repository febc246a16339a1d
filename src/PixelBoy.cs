/*
 * Camera image effect that draws each frame at low resolution with point filtering, which gives a
 * blocky pixel look. Update keeps the width matched to the main camera's aspect: with h at 64 on a
 * 1920 by 1080 screen, w is round(64 × 1.78) = 114. Start disables the effect where image effects
 * are unsupported.
 */
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("Image Effects/PixelBoy")]
public class PixelBoy : MonoBehaviour
{
    public int h = 64;
    int w;

    protected void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
    }

    void Update()
    {
        float ratio = ((float)Camera.main.pixelWidth) / ((float)Camera.main.pixelHeight);
        w = Mathf.RoundToInt(h * ratio);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // set filter mode of original
        source.filterMode = FilterMode.Point;
        // create render texture
        RenderTexture renderTex = RenderTexture.GetTemporary(w, h, -1);
        renderTex.filterMode = FilterMode.Point;
        Graphics.Blit(source, renderTex);
        Graphics.Blit(renderTex, destination);
        // Releasing the texture each frame returns it to Unity's pool; keeping it would allocate a
        // new one every frame.
        RenderTexture.ReleaseTemporary(renderTex);
    }

}
