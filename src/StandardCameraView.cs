/*
 * Renders a second camera into a screen-sized texture and combines it with this camera's image
 * through a material. Start creates the texture and points the holo camera at it; OnRenderImage
 * renders that camera, hands the texture to the material as _Holo and blits the frame through the
 * material.
 */
using UnityEngine;

public class StandardCameraView : MonoBehaviour {

    public static StandardCameraView Instance;

    public Camera m_holoCam;

    public Material m_fragGlowHoloMat;

    /// <summary>
    /// The enum value is used directly as the depth buffer bits: 0, 16 or 24.
    /// </summary>
    public TextureDepth m_textureDepth = TextureDepth.None;

    private RenderTexture m_rtHolo;

    public float m_blurSpread = 1.2f;
    public float m_bloomIntensity = 3;

    public enum TextureDepth
    {
        None = 0,
        x16 = 16,
        x24 = 24
    }

    /// <summary>
    /// Each Awake overwrites Instance, so the last one to wake is kept.
    /// </summary>
    void Awake()
    {
        // Woop woop. Singletonporting to the rescue!
        StandardCameraView.Instance = this;
    }

    void Start()
    {
        // The size is taken once here from the screen.
        m_rtHolo = new RenderTexture(Screen.width, Screen.height, (int)m_textureDepth);
        m_holoCam.targetTexture = m_rtHolo;
    }

    void OnDestroy()
    {
        // Made in Start, so it is freed with this component.
        Destroy(m_rtHolo);
    }

	void OnRenderImage(RenderTexture p_source, RenderTexture p_destination) 
    {
        // Manual render into m_rtHolo, so the texture is current before the blit reads it.
        m_holoCam.Render();
        m_fragGlowHoloMat.SetTexture("_Holo", m_rtHolo);
        Graphics.Blit(p_source, p_destination, m_fragGlowHoloMat);
    }
}
