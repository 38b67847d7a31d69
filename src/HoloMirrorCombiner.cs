/*
 * Combines six cameras under m_camerasRoot into one image: a front, left and right camera for a
 * holo layer and a matching set for an alt layer, each drawing into its own RenderTexture. Awake
 * copies the serialized materials, finds the cameras by child name and places them, and Start then
 * creates the render targets at three quarters of the screen size and points each camera at one,
 * so Start has to run before the first OnRenderImage. Each frame OnRenderImage renders the holo
 * cameras by hand, and in some modes the alt cameras too, optionally blooming the alt textures
 * with BloomRender. It then feeds the textures and tuning fields to m_renderMaterial and blits the
 * screen image through it. SelectRenderingForMinigame picks the material and RenderingMode as a
 * pair, while the pulse, colour and placement methods change the fields and transforms that the
 * next frame reads.
 */
using System;
using System.Collections;
using UnityEngine;

public class HoloMirrorCombiner : MonoBehaviour
{
    /// <summary>
    /// Sent as _TopLightColor0 in every rendering mode, so a change shows on the next frame;
    /// SetLightColor, LerpLightColorTo and SelectRenderingForMinigame all write it.
    /// </summary>
    [SerializeField]
    public Color m_lightColor = Color.white;
    /// <summary>
    /// Sent as _HoloAlpha in the FragGlowHolo, FragMixedHolo, FragHolo and Full modes only.
    /// </summary>
    [SerializeField]
    public float m_holoAlpha = 2.9f;
    /// <summary>
    /// During a distortion pulse Update eases this toward m_maxDisto, and EndDistortionPulse puts
    /// the value from before the pulse back.
    /// </summary>
    [SerializeField]
    public float m_distortionFactor = 290f;
    [SerializeField]
    public float m_distortionOffset = 0.03f;
    /// <summary>
    /// A pulse sets this to -1 for its duration; the backup restores it afterwards.
    /// </summary>
    [SerializeField]
    public float m_distortionThreshold = 0.985f;
    /// <summary>
    /// The ambient factor, offset and both tints are sent only in the Full mode.
    /// </summary>
    [SerializeField]
    public float m_ambientHoloFactor = 0.3f;
    [SerializeField]
    public float m_ambientHoloOffset = 0.01f;
    [SerializeField]
    public Color m_ambientHoloRightTint = Color.white;
    [SerializeField]
    public Color m_ambientHoloLeftTint = Color.white;
    /// <summary>
    /// Read only when ResetSideCamerasPosition or SetSideCamerasToUpwardView runs, so editing them
    /// later does not move the cameras until one of those is called again.
    /// </summary>
    [SerializeField]
    public float m_cameraForwardOffset = 56f;
    [SerializeField]
    public float m_cameraAngle = 90f;
    [SerializeField]
    public float m_cameraSideOffset = 44.3f;
    /// <summary>
    /// Both are read by BloomRender on each call, so they can be tuned while running.
    /// </summary>
    [SerializeField]
    public float m_blurSpread = 1.2f;
    [SerializeField]
    public float m_bloomIntensity = 3f;
    /// <summary>
    /// Must hold direct children named Front Holo, Left Holo, Right Holo, Front Alt, Left Alt and
    /// Right Alt, each with a Camera; Awake fails with an exception on a missing one.
    /// </summary>
    [SerializeField]
    public Transform m_camerasRoot;
    /// <summary>
    /// Transforms of the six cameras, found once in Awake and moved by the placement methods.
    /// </summary>
    private Transform m_tFrontHoloCamera;
    private Transform m_tLeftHoloCamera;
    private Transform m_tRightHoloCamera;
    private Transform m_tFrontAltCamera;
    private Transform m_tLeftAltCamera;
    private Transform m_tRightAltCamera;
    /// <summary>
    /// Source materials; InitMaterials makes a runtime copy of each, and only the copies are
    /// changed, so the assets keep their settings.
    /// </summary>
    [SerializeField]
    private Material m_fragMatRef;
    [SerializeField]
    private Material m_blendForBloomCustomMatRef;
    [SerializeField]
    private Material m_blurAndFlaresCustomMatRef;
    [SerializeField]
    private Material m_fragGlowHoloMatRef;
    [SerializeField]
    private Material m_fragMixedHoloMatRef;
    [SerializeField]
    private Material m_fragHoloMatRef;
    [SerializeField]
    private Material m_fragGlowMatRef;
    [SerializeField]
    private Material m_fullMatRef;
    /// <summary>
    /// Set by the first Awake to run; SelectRenderingForMinigame reaches the component through it.
    /// </summary>
    public static HoloMirrorCombiner instance;
    /// <summary>
    /// Runtime copies made in InitMaterials; Awake, the Reverse methods and OnRenderImage set
    /// properties on these.
    /// </summary>
    private Material m_fragMat;
    private Material m_blendForBloomCustomMat;
    private Material m_blurAndFlaresCustomMat;
    private Material m_fragGlowHoloMat;
    private Material m_fragMixedHoloMat;
    private Material m_fragHoloMat;
    private Material m_fragGlowMat;
    private Material m_fullMat;
    /// <summary>
    /// Sent as _DistortionSwitch; DoDistortionPulse sets it to 1 and EndDistortionPulse sets it to
    /// 0.
    /// </summary>
    [SerializeField]
    public int m_distortionSwitch;
    /// <summary>
    /// Its integer value is passed to the RenderTexture constructor as the depth buffer size in
    /// bits.
    /// </summary>
    [SerializeField]
    public HoloMirrorCombiner.TextureDepth m_textureDepth;
    [SerializeField]
    public Texture2D m_scanlineTexture;
    /// <summary>
    /// Always set together with m_renderingMode, because OnRenderImage chooses which properties to
    /// set by the mode but blits with this material.
    /// </summary>
    private Material m_renderMaterial;
    private HoloMirrorCombiner.RenderingMode m_renderingMode;
    /// <summary>
    /// Created in Start at three quarters of the screen size and freed in OnDestroy; the alt ones
    /// are also overwritten by BloomRender.
    /// </summary>
    private RenderTexture m_frontHolo;
    private RenderTexture m_leftHolo;
    private RenderTexture m_rightHolo;
    private RenderTexture m_frontAlt;
    private RenderTexture m_leftAlt;
    private RenderTexture m_rightAlt;
    private Camera m_frontHoloCamera;
    private Camera m_rightHoloCamera;
    private Camera m_leftHoloCamera;
    private Camera m_frontAltCamera;
    private Camera m_rightAltCamera;
    private Camera m_leftAltCamera;
    /// <summary>
    /// Holds threshold, offset and factor at indices 0, 1 and 2 while a pulse runs.
    /// </summary>
    private float[] m_backupValues;
    /// <summary>
    /// True from DoDistortionPulse until EndDistortionPulse; Update only eases the factor while it
    /// is set.
    /// </summary>
    private bool m_lerpingDisto;
    /// <summary>
    /// Target the distortion factor eases toward during a pulse.
    /// </summary>
    private float m_maxDisto;

    private void Awake()
    {
        // The first instance to wake becomes the shared one; a later one destroys its GameObject,
        // but the rest of this Awake still runs.
        if (HoloMirrorCombiner.instance == null)
            HoloMirrorCombiner.instance = this;
        else if (HoloMirrorCombiner.instance != this)
            UnityEngine.Object.Destroy(this.gameObject);
        // Must come before the SetFloat calls below, which write to the copies it creates.
        this.InitMaterials();
        // Find searches only direct children of m_camerasRoot, and the names must match exactly.
        this.m_tFrontHoloCamera = m_camerasRoot.Find("Front Holo").transform;
        this.m_tLeftHoloCamera = m_camerasRoot.Find("Left Holo").transform;
        this.m_tRightHoloCamera = m_camerasRoot.Find("Right Holo").transform;
        this.m_tFrontAltCamera = m_camerasRoot.Find("Front Alt").transform;
        this.m_tLeftAltCamera = m_camerasRoot.Find("Left Alt").transform;
        this.m_tRightAltCamera = m_camerasRoot.Find("Right Alt").transform;
        this.m_frontHoloCamera = this.m_tFrontHoloCamera.GetComponent<Camera>();
        this.m_leftHoloCamera = this.m_tLeftHoloCamera.GetComponent<Camera>();
        this.m_rightHoloCamera = this.m_tRightHoloCamera.GetComponent<Camera>();
        this.m_frontAltCamera = this.m_tFrontAltCamera.GetComponent<Camera>();
        this.m_leftAltCamera = this.m_tLeftAltCamera.GetComponent<Camera>();
        this.m_rightAltCamera = this.m_tRightAltCamera.GetComponent<Camera>();
        // Three slots, one for each value that DoDistortionPulse saves.
        this.m_backupValues = new float[3];
        // Starts in FragHolo with its matching material, until SelectRenderingForMinigame picks
        // another pair.
        this.m_renderMaterial = this.m_fragHoloMat;
        this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragHolo;
        // The same four gradient values go to six of the materials; the two bloom materials do not
        // take them.
        this.m_fragMat.SetFloat("_FrontGradient", 0.85f);
        this.m_fragMat.SetFloat("_SideXGradient", 0.49f);
        this.m_fragMat.SetFloat("_SideYGradient", 1.02f);
        this.m_fragMat.SetFloat("_SideYOffset", 0.01f);
        this.m_fragGlowHoloMat.SetFloat("_FrontGradient", 0.85f);
        this.m_fragGlowHoloMat.SetFloat("_SideXGradient", 0.49f);
        this.m_fragGlowHoloMat.SetFloat("_SideYGradient", 1.02f);
        this.m_fragGlowHoloMat.SetFloat("_SideYOffset", 0.01f);
        this.m_fragMixedHoloMat.SetFloat("_FrontGradient", 0.85f);
        this.m_fragMixedHoloMat.SetFloat("_SideXGradient", 0.49f);
        this.m_fragMixedHoloMat.SetFloat("_SideYGradient", 1.02f);
        this.m_fragMixedHoloMat.SetFloat("_SideYOffset", 0.01f);
        this.m_fragHoloMat.SetFloat("_FrontGradient", 0.85f);
        this.m_fragHoloMat.SetFloat("_SideXGradient", 0.49f);
        this.m_fragHoloMat.SetFloat("_SideYGradient", 1.02f);
        this.m_fragHoloMat.SetFloat("_SideYOffset", 0.01f);
        this.m_fragGlowMat.SetFloat("_FrontGradient", 0.85f);
        this.m_fragGlowMat.SetFloat("_SideXGradient", 0.49f);
        this.m_fragGlowMat.SetFloat("_SideYGradient", 1.02f);
        this.m_fragGlowMat.SetFloat("_SideYOffset", 0.01f);
        this.m_fullMat.SetFloat("_FrontGradient", 0.85f);
        this.m_fullMat.SetFloat("_SideXGradient", 0.49f);
        this.m_fullMat.SetFloat("_SideYGradient", 1.02f);
        this.m_fullMat.SetFloat("_SideYOffset", 0.01f);
        // Needs the camera fields above, so it has to stay after the lookups.
        this.ResetSideCamerasPosition();
    }

    private void Start()
    {
        // Floor of three quarters of the screen, e.g. 1920x1080 gives 1440x810 for all six
        // textures.
        int width = Mathf.FloorToInt(Screen.width * 0.75f);
        int height = Mathf.FloorToInt(Screen.height * 0.75f);
        this.m_frontHolo = new RenderTexture(width, height, (int) this.m_textureDepth);
        this.m_leftHolo = new RenderTexture(width, height, (int) this.m_textureDepth);
        this.m_rightHolo = new RenderTexture(width, height, (int) this.m_textureDepth);
        this.m_frontAlt = new RenderTexture(width, height, (int) this.m_textureDepth);
        this.m_leftAlt = new RenderTexture(width, height, (int) this.m_textureDepth);
        this.m_rightAlt = new RenderTexture(width, height, (int) this.m_textureDepth);
        // The front holo camera gets a projection for the full viewport, and the other five copy
        // its rect and projection matrix so all six views match.
        this.SetRenderingRect(this.m_frontHoloCamera, new Rect(0.0f, 0.0f, 1f, 1f));
        this.CopyCameraRenderingRect(this.m_leftHoloCamera, this.m_frontHoloCamera);
        this.CopyCameraRenderingRect(this.m_rightHoloCamera, this.m_frontHoloCamera);
        this.CopyCameraRenderingRect(this.m_frontAltCamera, this.m_frontHoloCamera);
        this.CopyCameraRenderingRect(this.m_leftAltCamera, this.m_frontHoloCamera);
        this.CopyCameraRenderingRect(this.m_rightAltCamera, this.m_frontHoloCamera);
        // From here each camera draws into its own texture instead of the screen.
        this.m_frontHoloCamera.targetTexture = this.m_frontHolo;
        this.m_leftHoloCamera.targetTexture = this.m_leftHolo;
        this.m_rightHoloCamera.targetTexture = this.m_rightHolo;
        this.m_frontAltCamera.targetTexture = this.m_frontAlt;
        this.m_leftAltCamera.targetTexture = this.m_leftAlt;
        this.m_rightAltCamera.targetTexture = this.m_rightAlt;
    }

    private void OnDestroy()
    {
        // The render targets are made in Start, so they are freed with this component.
        UnityEngine.Object.Destroy(this.m_frontHolo);
        UnityEngine.Object.Destroy(this.m_leftHolo);
        UnityEngine.Object.Destroy(this.m_rightHolo);
        UnityEngine.Object.Destroy(this.m_frontAlt);
        UnityEngine.Object.Destroy(this.m_leftAlt);
        UnityEngine.Object.Destroy(this.m_rightAlt);
    }

    /// <summary>
    /// Copying each source material means property changes here do not alter the shared assets.
    /// </summary>
    private void InitMaterials()
    {
        this.m_fragMat = new Material(m_fragMatRef);
        this.m_blendForBloomCustomMat = new Material(m_blendForBloomCustomMatRef);
        this.m_blurAndFlaresCustomMat = new Material(m_blurAndFlaresCustomMatRef);
        this.m_fragGlowHoloMat = new Material(m_fragGlowHoloMatRef);
        this.m_fragMixedHoloMat = new Material(m_fragMixedHoloMatRef);
        this.m_fragHoloMat = new Material(m_fragHoloMatRef);
        this.m_fragGlowMat = new Material(m_fragGlowMatRef);
        this.m_fullMat = new Material(m_fullMatRef);
    }

    /// <summary>
    /// Puts the front cameras at this transform and the side cameras facing each other across a
    /// point m_cameraForwardOffset ahead along world z. With the default 90 degree angle, yaw turns
    /// (0,0,1) into (1,0,0), so the left camera ends up 44.3 units toward -x from that point,
    /// facing +x, and the mirrored yaw puts the right camera 44.3 units toward +x, facing -x.
    /// </summary>
    public void ResetSideCamerasPosition()
    {
        // Offsets use world axes, not this transform's forward, so the side layout ignores this
        // object's rotation apart from the cameras' facing.
        Vector3 sideCenter = this.transform.position + Vector3.forward * this.m_cameraForwardOffset;
        Vector3 sideOffset = Vector3.forward * this.m_cameraSideOffset;
        Quaternion yaw = Quaternion.AngleAxis(this.m_cameraAngle, Vector3.up);
        Quaternion leftRotation = yaw * this.transform.rotation;
        Vector3 leftPos = sideCenter - yaw * sideOffset;
        // Flipping the sign of y mirrors the rotation about the up axis: +angle becomes -angle.
        // This only holds because yaw rotates about Vector3.up alone.
        yaw.y *= -1f;
        Quaternion rightRotation = yaw * this.transform.rotation;
        Vector3 rightPos = sideCenter - yaw * sideOffset;
        this.SetCamera(this.m_frontHoloCamera, this.transform.position, this.transform.rotation);
        // Side cameras sit 2.4 units below the side centre; the holo and alt cameras of each side
        // share position and rotation.
        this.SetCamera(this.m_leftHoloCamera, leftPos + Vector3.down * 2.4f, leftRotation);
        this.SetCamera(this.m_rightHoloCamera, rightPos + Vector3.down * 2.4f, rightRotation);
        this.SetCamera(this.m_frontAltCamera, this.transform.position, this.transform.rotation);
        this.SetCamera(this.m_leftAltCamera, leftPos + Vector3.down * 2.4f, leftRotation);
        this.SetCamera(this.m_rightAltCamera, rightPos + Vector3.down * 2.4f, rightRotation);
    }

    /// <summary>
    /// Same layout as ResetSideCamerasPosition, shifted by p_offset, without the 2.4 drop, and with
    /// every camera tilted by half the front holo camera's field of view.
    /// </summary>
    public void SetSideCamerasToUpwardView(Vector3 p_offset)
    {
        Vector3 sideCenter = this.transform.position + Vector3.forward * this.m_cameraForwardOffset + p_offset;
        Vector3 sideOffset = Vector3.forward * this.m_cameraSideOffset;
        Quaternion yaw = Quaternion.AngleAxis(this.m_cameraAngle, Vector3.up);
        // A negative angle about the right axis tilts up; with a 60 degree field of view the tilt
        // is 30 degrees, which puts the lower edge of the view along the untilted forward
        // direction.
        Quaternion pitch = Quaternion.AngleAxis(-this.m_frontHoloCamera.fieldOfView / 2f, Vector3.right);
        Quaternion leftRotation = yaw * this.transform.rotation;
        Vector3 leftPos = sideCenter - yaw * sideOffset;
        yaw.y *= -1f;
        Quaternion rightRotation = yaw * this.transform.rotation;
        Vector3 rightPos = sideCenter - yaw * sideOffset;
        // Pitch goes on the right side of the product, so it turns about each camera's own right
        // axis after its yaw.
        Quaternion rightUpwardRotation = rightRotation * pitch;
        Quaternion leftUpwardRotation = leftRotation * pitch;
        this.SetCamera(this.m_frontHoloCamera, this.transform.position + p_offset, this.transform.rotation * pitch);
        this.SetCamera(this.m_leftHoloCamera, leftPos, leftUpwardRotation);
        this.SetCamera(this.m_rightHoloCamera, rightPos, rightUpwardRotation);
        this.SetCamera(this.m_frontAltCamera, this.transform.position + p_offset, this.transform.rotation * pitch);
        this.SetCamera(this.m_leftAltCamera, leftPos, leftUpwardRotation);
        this.SetCamera(this.m_rightAltCamera, rightPos, rightUpwardRotation);
    }

    public float GetSideHoloCameraZPos()
    {
        // Only the right holo camera is read; the left one may have a different z.
        return this.m_tRightHoloCamera.position.z;
    }

    /// <summary>
    /// Moves both side pairs to straddle p_pos, keeping their current left-to-right spacing and the
    /// right alt camera's height. Example: left at (-44,y,56) and right at (44,y,56) give halfSpan
    /// (44,0,0) and a depthOffset of (0,0,p_zOffset); with p_pos (10,y,20) and p_zOffset 5 the
    /// right cameras go to (54,y,15) and the left ones to (-34,y,15).
    /// </summary>
    public void FollowPosition(Vector3 p_pos, float p_zOffset)
    {
        p_pos.y = this.m_tRightAltCamera.position.y;
        Vector3 midpoint = (this.m_tLeftHoloCamera.position + this.m_tRightHoloCamera.position) * 0.5f;
        Vector3 halfSpan = this.m_tRightHoloCamera.position - midpoint;
        // Crossing the horizontal span with up gives a level vector at right angles to it; if the
        // two cameras coincide, normalized yields zero and no depth shift is applied.
        Vector3 depthOffset = Vector3.Cross(halfSpan.normalized, Vector3.up) * p_zOffset;
        this.m_tRightHoloCamera.position = p_pos + halfSpan - depthOffset;
        // Alt cameras copy the holo positions, so both layers keep seeing the same view.
        this.m_tRightAltCamera.position = this.m_tRightHoloCamera.position;
        this.m_tLeftHoloCamera.position = p_pos - halfSpan - depthOffset;
        this.m_tLeftAltCamera.position = this.m_tLeftHoloCamera.position;
    }

    /// <summary>
    /// Same targets as the other overload, but each camera moves only lerpVal of the way there;
    /// Vector3.Lerp clamps lerpVal to 0..1, so 0 moves nothing and 1 matches the other overload.
    /// </summary>
    public void FollowPosition(Vector3 p_pos, float p_zOffset, float lerpVal)
    {
        p_pos.y = this.m_tRightAltCamera.position.y;
        Vector3 midpoint = (this.m_tLeftHoloCamera.position + this.m_tRightHoloCamera.position) * 0.5f;
        Vector3 halfSpan = this.m_tRightHoloCamera.position - midpoint;
        Vector3 depthOffset = Vector3.Cross(halfSpan.normalized, Vector3.up) * p_zOffset;
        Vector3 rightHoloStart = this.m_tRightHoloCamera.position;
        Vector3 rightAltStart = this.m_tRightAltCamera.position;
        Vector3 leftHoloStart = this.m_tLeftHoloCamera.position;
        Vector3 leftAltStart = this.m_tLeftAltCamera.position;
        this.m_tRightHoloCamera.position = Vector3.Lerp(rightHoloStart, p_pos + halfSpan - depthOffset, lerpVal);
        // The alt camera eases toward the already-moved holo camera, so when both start together
        // with lerpVal 0.5 the holo camera covers half the gap and the alt camera a quarter.
        this.m_tRightAltCamera.position = Vector3.Lerp(rightAltStart, this.m_tRightHoloCamera.position, lerpVal);
        this.m_tLeftHoloCamera.position = Vector3.Lerp(leftHoloStart, p_pos - halfSpan - depthOffset, lerpVal);
        this.m_tLeftAltCamera.position = Vector3.Lerp(leftAltStart, this.m_tLeftHoloCamera.position, lerpVal);
    }

    /// <summary>
    /// The right camera gets p_offset scaled by half of p_timer. The left camera gets the same
    /// offset with x negated, so the two move in mirror image. p_offset is a struct parameter, so
    /// negating it does not affect the caller.
    /// </summary>
    public void FollowPosition2(Vector3 p_pos, Vector3 p_leftDir, Vector3 p_rightDir, Vector3 p_offset, float p_timer)
    {
        // With p_timer 2 the scale is 1 and p_offset is added at full length; with p_timer 0 the
        // cameras sit at p_pos plus their direction vectors.
        float offsetScale = p_timer * 0.5f;
        this.m_tRightHoloCamera.position = p_pos + p_rightDir + p_offset * offsetScale;
        this.m_tRightAltCamera.position = this.m_tRightHoloCamera.position;
        p_offset.x = -p_offset.x;
        this.m_tLeftHoloCamera.position = p_pos + p_leftDir + p_offset * offsetScale;
        this.m_tLeftAltCamera.position = this.m_tLeftHoloCamera.position;
    }

    /// <summary>
    /// Keeps the midpoint between the side holo cameras and puts each at distance radius from it
    /// along its current direction, e.g. cameras at x -44 and 44 with radius 30 end at -30 and 30.
    /// The alt cameras are left where they were.
    /// </summary>
    public void SetSideHoloCamerasRadius(float radius)
    {
        Vector3 midpoint = (this.m_tLeftHoloCamera.position + this.m_tRightHoloCamera.position) * 0.5f;
        Vector3 leftDir = (this.m_tLeftHoloCamera.position - midpoint).normalized;
        Vector3 rightDir = (this.m_tRightHoloCamera.position - midpoint).normalized;
        this.m_tRightHoloCamera.position = midpoint + rightDir * radius;
        this.m_tLeftHoloCamera.position = midpoint + leftDir * radius;
    }

    private void Update()
    {
        // Outside a pulse the distortion factor is left for the inspector or other code.
        if (!this.m_lerpingDisto)
            return;
        // Using deltaTime as the fraction eases the value exponentially: from 10 toward 100 with a
        // 0.02 s frame it becomes 10 + 90 * 0.02 = 11.8.
        this.m_distortionFactor = Mathf.Lerp(this.m_distortionFactor, this.m_maxDisto, Time.deltaTime);
    }

    private void SetCamera(Camera p_camera, Vector3 p_position, Quaternion p_rotation)
    {
        p_camera.transform.position = p_position;
        p_camera.transform.rotation = p_rotation;
    }

    /// <summary>
    /// Clamps the rect to the 0..1 viewport, e.g. x -0.2 with width 1 becomes x 0 with width 0.8,
    /// then builds a projection that maps the full-viewport projection onto that rect.
    /// </summary>
    private void SetRenderingRect(Camera p_cam, Rect p_rect)
    {
        if (p_rect.x < 0.0f)
        {
            p_rect.width += p_rect.x;
            p_rect.x = 0.0f;
        }
        if (p_rect.y < 0.0f)
        {
            p_rect.height += p_rect.y;
            p_rect.y = 0.0f;
        }
        p_rect.width = Mathf.Min(1f - p_rect.x, p_rect.width);
        p_rect.height = Mathf.Min(1f - p_rect.y, p_rect.height);
        // The full rect and a reset matrix give the automatic projection for the whole view, which
        // is captured before the clamped rect is applied.
        p_cam.rect = new Rect(0.0f, 0.0f, 1f, 1f);
        p_cam.ResetProjectionMatrix();
        Matrix4x4 projectionMatrix = p_cam.projectionMatrix;
        p_cam.rect = p_rect;
        // For the full rect (0,0,1,1) the translations are 0 and the scales 1, so the matrix is
        // unchanged; for x 0.5 and width 0.5 x is scaled by 2 and shifted by 1 - 2 = -1.
        Matrix4x4 scale = Matrix4x4.TRS(new Vector3(1f / p_rect.width - 1f, 1f / p_rect.height - 1f, 0.0f), Quaternion.identity, new Vector3(1f / p_rect.width, 1f / p_rect.height, 1f));
        Matrix4x4 translation = Matrix4x4.TRS(new Vector3(-p_rect.x * 2f / p_rect.width, -p_rect.y * 2f / p_rect.height, 0.0f), Quaternion.identity, Vector3.one);
        p_cam.projectionMatrix = translation * scale * projectionMatrix;
    }

    private void CopyCameraRenderingRect(Camera p_destination, Camera p_source)
    {
        // Both the rect and the matrix are copied so the destination camera matches the source's
        // framing exactly.
        p_destination.rect = p_source.rect;
        p_destination.projectionMatrix = p_source.projectionMatrix;
    }

    /// <summary>
    /// Unity calls this for the camera on this GameObject after it renders; the offscreen cameras
    /// are drawn here by hand just before their textures are bound.
    /// </summary>
    private void OnRenderImage(RenderTexture p_source, RenderTexture p_destination)
    {
        // The three holo cameras render in every mode; the alt cameras render only in the modes
        // that read their textures.
        this.m_frontHoloCamera.Render();
        this.m_leftHoloCamera.Render();
        this.m_rightHoloCamera.Render();
        switch (this.m_renderingMode)
        {
            case HoloMirrorCombiner.RenderingMode.OnlyFrag:
                this.m_renderMaterial.SetTexture("_FrontHolo", this.m_frontHolo);
                this.m_renderMaterial.SetTexture("_LeftHolo", this.m_leftHolo);
                this.m_renderMaterial.SetTexture("_RightHolo", this.m_rightHolo);
                this.m_renderMaterial.SetColor("_TopLightColor0", this.m_lightColor);
                break;
            case HoloMirrorCombiner.RenderingMode.FragGlowHolo:
                // The alt views are rendered and then bloomed in place, so the material reads
                // blurred and blended alt textures.
                this.m_frontAltCamera.Render();
                this.m_leftAltCamera.Render();
                this.m_rightAltCamera.Render();
                this.BloomRender(this.m_frontAlt, 0);
                this.BloomRender(this.m_leftAlt, 1);
                this.BloomRender(this.m_rightAlt, 2);
                this.m_renderMaterial.SetTexture("_FrontBloom", this.m_frontAlt);
                this.m_renderMaterial.SetTexture("_LeftBloom", this.m_leftAlt);
                this.m_renderMaterial.SetTexture("_RightBloom", this.m_rightAlt);
                this.m_renderMaterial.SetTexture("_FrontHolo", this.m_frontHolo);
                this.m_renderMaterial.SetTexture("_LeftHolo", this.m_leftHolo);
                this.m_renderMaterial.SetTexture("_RightHolo", this.m_rightHolo);
                this.m_renderMaterial.SetColor("_TopLightColor0", this.m_lightColor);
                this.m_renderMaterial.SetFloat("_HoloAlpha", this.m_holoAlpha);
                this.m_renderMaterial.SetInt("_DistortionSwitch", this.m_distortionSwitch);
                this.m_renderMaterial.SetFloat("_DistortionFactor", this.m_distortionFactor);
                this.m_renderMaterial.SetFloat("_DistortionOffset", this.m_distortionOffset);
                this.m_renderMaterial.SetFloat("_DistortionThreshold", this.m_distortionThreshold);
                break;
            case HoloMirrorCombiner.RenderingMode.FragMixedHolo:
                this.m_frontAltCamera.Render();
                this.m_leftAltCamera.Render();
                this.m_rightAltCamera.Render();
                // In this mode the alt textures are bound unbloomed.
                this.m_renderMaterial.SetTexture("_FrontPlain", this.m_frontAlt);
                this.m_renderMaterial.SetTexture("_LeftPlain", this.m_leftAlt);
                this.m_renderMaterial.SetTexture("_RightPlain", this.m_rightAlt);
                this.m_renderMaterial.SetTexture("_FrontHolo", this.m_frontHolo);
                this.m_renderMaterial.SetTexture("_LeftHolo", this.m_leftHolo);
                this.m_renderMaterial.SetTexture("_RightHolo", this.m_rightHolo);
                this.m_renderMaterial.SetColor("_TopLightColor0", this.m_lightColor);
                this.m_renderMaterial.SetFloat("_HoloAlpha", this.m_holoAlpha);
                this.m_renderMaterial.SetInt("_DistortionSwitch", this.m_distortionSwitch);
                this.m_renderMaterial.SetFloat("_DistortionFactor", this.m_distortionFactor);
                this.m_renderMaterial.SetFloat("_DistortionOffset", this.m_distortionOffset);
                this.m_renderMaterial.SetFloat("_DistortionThreshold", this.m_distortionThreshold);
                break;
            case HoloMirrorCombiner.RenderingMode.FragHolo:
                this.m_renderMaterial.SetTexture("_FrontHolo", this.m_frontHolo);
                this.m_renderMaterial.SetTexture("_LeftHolo", this.m_leftHolo);
                this.m_renderMaterial.SetTexture("_RightHolo", this.m_rightHolo);
                this.m_renderMaterial.SetColor("_TopLightColor0", this.m_lightColor);
                this.m_renderMaterial.SetFloat("_HoloAlpha", this.m_holoAlpha);
                this.m_renderMaterial.SetInt("_DistortionSwitch", this.m_distortionSwitch);
                this.m_renderMaterial.SetFloat("_DistortionFactor", this.m_distortionFactor);
                this.m_renderMaterial.SetFloat("_DistortionOffset", this.m_distortionOffset);
                this.m_renderMaterial.SetFloat("_DistortionThreshold", this.m_distortionThreshold);
                break;
            case HoloMirrorCombiner.RenderingMode.FragGlow:
                this.m_frontAltCamera.Render();
                this.m_leftAltCamera.Render();
                this.m_rightAltCamera.Render();
                this.BloomRender(this.m_frontAlt, 0);
                this.BloomRender(this.m_leftAlt, 1);
                this.BloomRender(this.m_rightAlt, 2);
                this.m_renderMaterial.SetTexture("_FrontBloom", this.m_frontAlt);
                this.m_renderMaterial.SetTexture("_LeftBloom", this.m_leftAlt);
                this.m_renderMaterial.SetTexture("_RightBloom", this.m_rightAlt);
                this.m_renderMaterial.SetTexture("_FrontHolo", this.m_frontHolo);
                this.m_renderMaterial.SetTexture("_LeftHolo", this.m_leftHolo);
                this.m_renderMaterial.SetTexture("_RightHolo", this.m_rightHolo);
                this.m_renderMaterial.SetColor("_TopLightColor0", this.m_lightColor);
                break;
            // Full reads only the holo textures and the ambient settings; the alt cameras do not
            // render in this mode.
            case HoloMirrorCombiner.RenderingMode.Full:
                this.m_renderMaterial.SetFloat("_AmbientHoloFactor", this.m_ambientHoloFactor);
                this.m_renderMaterial.SetFloat("_AmbientHoloOffset", this.m_ambientHoloOffset);
                this.m_renderMaterial.SetColor("_AmbientHoloRightTint", this.m_ambientHoloRightTint);
                this.m_renderMaterial.SetColor("_AmbientHoloLeftTint", this.m_ambientHoloLeftTint);
                this.m_renderMaterial.SetTexture("_FrontHolo", this.m_frontHolo);
                this.m_renderMaterial.SetTexture("_LeftHolo", this.m_leftHolo);
                this.m_renderMaterial.SetTexture("_RightHolo", this.m_rightHolo);
                this.m_renderMaterial.SetColor("_TopLightColor0", this.m_lightColor);
                this.m_renderMaterial.SetFloat("_HoloAlpha", this.m_holoAlpha);
                this.m_renderMaterial.SetInt("_DistortionSwitch", this.m_distortionSwitch);
                this.m_renderMaterial.SetFloat("_DistortionFactor", this.m_distortionFactor);
                this.m_renderMaterial.SetFloat("_DistortionOffset", this.m_distortionOffset);
                this.m_renderMaterial.SetFloat("_DistortionThreshold", this.m_distortionThreshold);
                break;
        }
        // The screen image goes in as the blit source and the combined output goes to the
        // destination through whichever material the mode paired with.
        Graphics.Blit(p_source, p_destination, this.m_renderMaterial);
    }

    /// <summary>
    /// Starts a distortion burst that runs for p_time seconds, in which the factor eases from
    /// p_minDisto toward p_maxDisto. It does nothing in the OnlyFrag mode.
    /// </summary>
    public void DoDistortionPulse(float p_time, float p_minDisto, float p_maxDisto, float p_offset = 0.15f)
    {
        if (this.m_renderingMode == HoloMirrorCombiner.RenderingMode.OnlyFrag)
            return;
        // The backup is taken only while no pulse runs, so a second pulse keeps the values from
        // before the first one.
        if (!this.m_lerpingDisto)
        {
            this.m_backupValues[0] = this.m_distortionThreshold;
            this.m_backupValues[1] = this.m_distortionOffset;
            this.m_backupValues[2] = this.m_distortionFactor;
        }
        // Threshold, offset, factor and switch are set together so the shader gets the whole pulse
        // state on the next frame.
        this.m_distortionThreshold = -1f;
        this.m_distortionOffset = p_offset;
        this.m_distortionFactor = p_minDisto;
        this.m_maxDisto = p_maxDisto;
        this.m_lerpingDisto = true;
        this.m_distortionSwitch = 1;
        // The method is named as a string, so renaming EndDistortionPulse requires changing this
        // call and the CancelInvoke in SelectRenderingForMinigame.
        this.Invoke("EndDistortionPulse", p_time);
    }

    /// <summary>
    /// Puts back the three saved values and clears the pulse flag so Update stops easing. The
    /// switch is set to 0 because the backup holds only three values.
    /// </summary>
    private void EndDistortionPulse()
    {
        this.m_distortionThreshold = this.m_backupValues[0];
        this.m_distortionOffset = this.m_backupValues[1];
        this.m_distortionFactor = this.m_backupValues[2];
        this.m_lerpingDisto = false;
        this.m_distortionSwitch = 0;
    }

    /// <summary>
    /// Each frame moves the light colour by timer/p_time toward p_color. The loop stops once timer
    /// passes p_time, and the colour is then set to p_color.
    /// </summary>
    private IEnumerator LerpLightColorTo(Color p_color, float p_time)
    {
        // Example: with p_time 1 and 0.25 s frames the fractions are 0, 0.25, 0.5, 0.75 and 1,
        // then timer reaches 1.25, the loop exits and the exact target is set.
        Color initial = this.m_lightColor;
        float timer = 0.0f;
        while (timer <= p_time)
        {
            this.m_lightColor = Color.Lerp(initial, p_color, timer / p_time);
            timer += Time.deltaTime;
            yield return null;
        }
        this.m_lightColor = p_color;
    }

    /// <summary>
    /// Ends any running pulse first so its saved values are back before the material and mode
    /// change, then picks a material, mode and light colour for p_minigame. A value with no case
    /// keeps the current material and mode.
    /// </summary>
    public void SelectRenderingForMinigame(Minigames p_minigame)
    {
        if (this.m_lerpingDisto)
        {
            // Cancelling the scheduled call and ending the pulse now stops the pending Invoke from
            // firing later and touching the new mode's values.
            this.CancelInvoke("EndDistortionPulse");
            this.EndDistortionPulse();
        }
        UIController uiController = UIController.Instance;
        if (uiController != null)
        {
            // The screen colour is clear for None, Vader and Emperor and black for every other
            // value; both vignettes are turned off either way.
            uiController.SetScreenColor(p_minigame == Minigames.None || p_minigame == Minigames.Vader || p_minigame == Minigames.Emperor ? Color.clear : Color.black);
            uiController.ToggleVignette(false, true);
            uiController.ToggleVignette(false, false);
        }
        switch (p_minigame)
        {
            case Minigames.None:
                this.m_renderMaterial = this.m_fragMixedHoloMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragMixedHolo;
                this.m_lightColor = Color.black;
                break;
            case Minigames.TrainingRemote1:
            case Minigames.TrainingRemote2:
            case Minigames.TrainingRemote3:
            case Minigames.TrainingRemote4:
                this.m_renderMaterial = this.m_fragMixedHoloMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragMixedHolo;
                this.m_lightColor = Constants.HOLO_COLOR;
                break;
            case Minigames.CrystalCave:
                this.m_renderMaterial = this.m_fragMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.OnlyFrag;
                this.m_lightColor = Color.black;
                break;
            case Minigames.LightsaberParts:
                this.m_renderMaterial = this.m_fragMixedHoloMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragMixedHolo;
                this.m_lightColor = Constants.HOLO_COLOR;
                break;
            case Minigames.LightsaberAssembly:
                this.m_renderMaterial = this.m_fragGlowMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragGlow;
                this.m_lightColor = Constants.HOLO_COLOR;
                break;
            case Minigames.DroidArmy:
                this.m_renderMaterial = this.m_fragMixedHoloMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragMixedHolo;
                this.m_lightColor = Constants.HOLO_COLOR;
                break;
            case Minigames.Dagobah:
                this.m_renderMaterial = this.m_fragMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.OnlyFrag;
                this.m_lightColor = Constants.DAGOBAH_COLOR;
                break;
            case Minigames.Vader:
                this.m_renderMaterial = this.m_fragHoloMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragHolo;
                this.m_lightColor = Color.black;
                break;
            case Minigames.Emperor:
                this.m_renderMaterial = this.m_fragMixedHoloMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.FragMixedHolo;
                this.m_lightColor = Color.black;
                break;
            case Minigames.BB8:
                this.m_renderMaterial = this.m_fragMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.OnlyFrag;
                this.m_lightColor = Constants.HOLO_RING_COLOR;
                break;
            case Minigames.KyloRen:
                this.m_renderMaterial = this.m_fragMat;
                this.m_renderingMode = HoloMirrorCombiner.RenderingMode.OnlyFrag;
                this.m_lightColor = Constants.KYLOREN_COLOR;
                break;
        }
        // Resets the red shade on the newly chosen material to white, since the shade set on the
        // previous material does not carry over.
        HoloMirrorCombiner.instance.SetRedColor(1f);
    }

    /// <summary>
    /// Blooms one alt texture in place: downsample to half size, blur vertically then horizontally,
    /// then blend the blur with a copy of the original back into the alt texture chosen by p_type
    /// (0 front, 1 left, 2 right).
    /// </summary>
    public void BloomRender(RenderTexture p_source, int p_type)
    {
        int width = p_source.width;
        int height = p_source.height;
        RenderTextureFormat format = RenderTextureFormat.Default;
        // Integer halves, so an odd width such as 1441 gives 720.
        int halfWidth = width / 2;
        int halfHeight = height / 2;
        RenderTexture halfSize = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, format);
        float aspect = (float) width / height;
        float blurStep = 0.001953125f;
        Graphics.Blit(p_source, halfSize);
        RenderTexture verticalBlur = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, format);
        // With the default spread 1.2 the vertical step is 1.2 * 0.001953125 = 0.00234375 in UV
        // units.
        this.m_blurAndFlaresCustomMat.SetVector("_Offsets", new Vector4(0.0f, this.m_blurSpread * blurStep, 0.0f, 0.0f));
        Graphics.Blit(halfSize, verticalBlur, this.m_blurAndFlaresCustomMat);
        // Each temporary is released right after its last read, keeping at most three alive at
        // once.
        RenderTexture.ReleaseTemporary(halfSize);
        RenderTexture blur = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, format);
        // The horizontal step is divided by the aspect ratio so the blur covers a similar screen
        // distance in both directions; 1440x810 gives about 0.00234375 / 1.778 = 0.00132.
        this.m_blurAndFlaresCustomMat.SetVector("_Offsets", new Vector4(this.m_blurSpread / aspect * blurStep, 0.0f, 0.0f, 0.0f));
        Graphics.Blit(verticalBlur, blur, this.m_blurAndFlaresCustomMat);
        RenderTexture.ReleaseTemporary(verticalBlur);
        this.m_blendForBloomCustomMat.SetFloat("_Intensity", this.m_bloomIntensity);
        // The colour buffer is a copy, because p_source is also the alt texture written below.
        RenderTexture colorBuffer = RenderTexture.GetTemporary(width, height, 0, format);
        Graphics.Blit(p_source, colorBuffer);
        this.m_blendForBloomCustomMat.SetTexture("_ColorBuffer", colorBuffer);
        // The blend uses pass 0 with the blur as the main input; a p_type other than 0, 1 or 2
        // writes nothing.
        if (p_type == 0)
            Graphics.Blit(blur, this.m_frontAlt, this.m_blendForBloomCustomMat, 0);
        else if (p_type == 1)
            Graphics.Blit(blur, this.m_leftAlt, this.m_blendForBloomCustomMat, 0);
        else if (p_type == 2)
            Graphics.Blit(blur, this.m_rightAlt, this.m_blendForBloomCustomMat, 0);
        RenderTexture.ReleaseTemporary(blur);
        RenderTexture.ReleaseTemporary(colorBuffer);
    }

    /// <summary>
    /// Writes only to the current render material: 1 gives white (1,1,1,1) and 0 gives pure red
    /// (1,0,0,1), with values between blending green and blue down together.
    /// </summary>
    public void SetRedColor(float p_percent)
    {
        this.m_renderMaterial.SetColor("_RedShade", new Color(1f, p_percent, p_percent, 1f));
    }

    /// <summary>
    /// A LerpLightColorTo coroutine that is still running overwrites this on its next frame.
    /// </summary>
    public void SetLightColor(Color p_newColor)
    {
        this.m_lightColor = p_newColor;
    }

    /// <summary>
    /// Each call starts a separate coroutine; earlier ones are not stopped.
    /// </summary>
    public void LightColorTo(Color p_newColor, float p_time)
    {
        this.StartCoroutine(this.LerpLightColorTo(p_newColor, p_time));
    }

    /// <summary>
    /// Sets the local height of both front cameras so the holo and alt views stay aligned.
    /// </summary>
    public void setFrontCameraYPos(float p_yPos)
    {
        Vector3 holoPosition = this.m_tFrontHoloCamera.localPosition;
        Vector3 altPosition = this.m_tFrontAltCamera.localPosition;
        holoPosition.y = p_yPos;
        altPosition.y = p_yPos;
        this.m_tFrontHoloCamera.localPosition = holoPosition;
        this.m_tFrontAltCamera.localPosition = altPosition;
    }

    /// <summary>
    /// Only the FragHolo material gets _Flipped; ReverseFragScreen does the same for the OnlyFrag
    /// material, and the other materials are untouched.
    /// </summary>
    public void ReverseScreen(bool p_bIsReversed)
    {
        this.m_fragHoloMat.SetFloat("_Flipped", p_bIsReversed ? 1f : 0.0f);
    }

    public void ReverseFragScreen(bool p_bIsReversed)
    {
        this.m_fragMat.SetFloat("_Flipped", p_bIsReversed ? 1f : 0.0f);
    }

    /// <summary>
    /// Only the holo cameras change; the alt cameras keep their background colour.
    /// </summary>
    public void SetHoloCamerasBGColor(Color col)
    {
        this.m_frontHoloCamera.backgroundColor = col;
        this.m_leftHoloCamera.backgroundColor = col;
        this.m_rightHoloCamera.backgroundColor = col;
    }

    /// <summary>
    /// Moving the root carries all six cameras, since they are its direct children; then only the
    /// side holo cameras get new local positions, so the alt cameras may no longer match them.
    /// </summary>
    public void SetHoloCamerasPositions(Vector3 rootCameraPos, Vector3 leftCameraLocalPos, Vector3 rightCameraLocalPos)
    {
        this.m_camerasRoot.position = rootCameraPos;
        this.m_tLeftHoloCamera.localPosition = leftCameraLocalPos;
        this.m_tRightHoloCamera.localPosition = rightCameraLocalPos;
    }
    /// <summary>
    /// Each value is the depth buffer size in bits passed to the RenderTexture constructor; None
    /// creates no depth buffer.
    /// </summary>
    public enum TextureDepth
    {
        None = 0,
        x16 = 16,
        x24 = 24,
    }

    /// <summary>
    /// Selects which textures and properties OnRenderImage sets and which alt rendering it does;
    /// each value must be paired with the material whose shader reads those properties.
    /// </summary>
    public enum RenderingMode
    {
        OnlyFrag,
        FragGlowHolo,
        FragMixedHolo,
        FragHolo,
        FragGlow,
        Full,
    }
}
