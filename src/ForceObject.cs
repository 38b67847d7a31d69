/*
 * Wraps a Rigidbody that is thrown at the player. It keeps lifecycle flags (activated, throwable,
 * thrown, deflecting, deflected, hit) that other components set and read, and it clamps velocity
 * after each force added through its own methods. A reset coroutine fades the material out after a
 * delay, moves the body back to its start, clears the flight flags, and fades it back in. A guard
 * flag prevents overlapping resets, and Remove fades the object out and disables its parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceObject : MonoBehaviour
{
    private Transform m_t;
    private Transform m_tTarget;
    private Rigidbody m_rb;
    /// <summary>
    /// Stays 0 until SetTerminalVelocity is called. With 0, every clamp in AddForce and
    /// AddForceToTarget sets the velocity to zero.
    /// </summary>
    private float m_terminalVelocityMag;
    private Vector3 m_initPos;
    /// <summary>
    /// Unnormalised vector from the position at throw time to the destination. DefenderController
    /// uses its sign in a dot test to tell whether the object has passed its target.
    /// </summary>
    private Vector3 m_currDir;
    /// <summary>
    /// Renderer.material gives this renderer its own material instance, so colour and alpha changes
    /// affect only this object.
    /// </summary>
    private Material m_mat;

    private bool m_bIsActivated;
    private bool m_bCanBeThrown;
    private bool m_bIsThrown;
    private bool m_bIsLeft;
    private bool m_bIsDeflected;
    private bool m_bIsDeflecting;
    private bool m_bIsResetting;
    private bool m_bIsRemoving;
    private bool m_bIsHit;
    private bool m_bUseGravity;

    private Color m_originalColor;

    [SerializeField]
    ParticleSystem m_forceEffect;

    void Start()
    {
        m_t = transform;
        m_rb = GetComponent<Rigidbody>();
        // Seeds the cached flag from the Rigidbody so that SetUseGravity's comparison starts in
        // sync.
        m_bUseGravity = m_rb.useGravity;
        m_initPos = m_t.position;
        m_mat = GetComponent<Renderer>().material;
        m_originalColor = m_mat.color;
    }
    /// <summary>
    /// Stores a direction, not a position: the vector from where the object is now to p_dest.
    /// </summary>
    public void SetCurrentInitPos(Vector3 p_dest)
    {
        m_currDir = p_dest - m_t.position;
    }

    public Vector3 GetCurrentDir()
    {
        return m_currDir;
    }

    public Vector3 GetDirToTarget(Vector3 p_dest)
    {
        return p_dest - m_t.position;
    }
    public void SetTargetTransform(Transform p_tTarget, bool p_bIsLeft)
    {
        m_tTarget = p_tTarget;
        m_bIsLeft = p_bIsLeft;
    }

    public bool IsLeft()
    {
        return m_bIsLeft;
    }

    public Transform GetTargetTransform()
    {
        return m_tTarget;
    }
    public Vector3 GetPosition()
    {
        return m_t.position;
    }

    public bool IsDeflected()
    {
        return m_bIsDeflected;
    }

    /// <summary>
    /// Setting the flag also asks for a reset. That reset clears the flag again after the delay.
    /// </summary>
    public void SetIsDeflected(bool p_bIsDeflected)
    {
        m_bIsDeflected = p_bIsDeflected;
        ResetPosition();
    }

    public bool CanBeThrown()
    {
        return m_bCanBeThrown;
    }
    /// <summary>
    /// The pull is not normalised, so it weakens as the object gets closer. Example: distance 4 and
    /// strength 2 give an acceleration of 8. Within 0.5 units the object becomes throwable.
    /// SetTargetTransform must have been called first.
    /// </summary>
    public void AddForceToTarget(float p_strength)
    {
        Vector3 l_dir = m_tTarget.position - m_t.position;
        m_rb.AddForce(l_dir * p_strength, ForceMode.Acceleration);
        m_rb.velocity = Vector3.ClampMagnitude(m_rb.velocity, m_terminalVelocityMag);

        if (l_dir.magnitude <= 0.5f)
        {
            m_bCanBeThrown = true;
        }
    }

    /// <summary>
    /// Scales the current velocity, for example by 0.45, which keeps its direction.
    /// </summary>
    public void SetRelativVelocity(float p_percent)
    {
        m_rb.velocity = m_rb.velocity * p_percent;
    }

    public void AddForce(Vector3 p_dir, ForceMode p_forceMode = ForceMode.Force)
    {
        m_rb.AddForce(p_dir, p_forceMode);
        m_rb.velocity = Vector3.ClampMagnitude(m_rb.velocity, m_terminalVelocityMag);
    }

    public void AddTorque(Vector3 p_dir)
    {
        m_rb.AddTorque(p_dir);
    }

    public void SetIsActivated(bool p_isActivated)
    {
        m_bIsActivated = p_isActivated;
    }

    public bool IsActivated()
    {
        return m_bIsActivated;
    }

    public void SetIsThrown(bool p_bIsThrown)
    {
        m_bIsThrown = p_bIsThrown;
    }

    public bool IsThrown()
    {
        return m_bIsThrown;
    }

    public void SetTerminalVelocity(float p_mag)
    {
        m_terminalVelocityMag = p_mag;
    }

    /// <summary>
    /// Returns false without doing anything while a reset is already running, so repeated calls
    /// while the object is in this state are harmless.
    /// </summary>
    public bool ResetPosition()
    {

        if (m_bIsResetting)
        {
            return false;
        }

        

        StopCoroutine(CRResetPosition(2f));
        StartCoroutine(CRResetPosition(2f));



        return true;
    }

    public void Remove()
    {
        StartCoroutine(CRRemove());
    }

    /// <summary>
    /// After the delay, alpha falls by Time.deltaTime per frame from the original colour's alpha,
    /// so an alpha of 1 fades out in about 1 s. A running Remove ends both fade loops.
    /// </summary>
    IEnumerator CRResetPosition(float p_delay)
    {
        m_bIsResetting = true;
        yield return new WaitForSeconds(p_delay);
        Color l_col = m_originalColor;
        while (l_col.a > 0 && !m_bIsRemoving)
        {

            l_col.a = Mathf.Clamp(l_col.a - Time.deltaTime, 0, 1);
            m_mat.color = l_col;
            yield return null;
        }

        m_rb.angularVelocity = Vector3.zero;
        m_rb.velocity = Vector3.zero;
        // Rotation goes to zero Euler angles, not to the rotation the object had at Start.
        m_t.eulerAngles = Vector3.zero;
        m_t.position = m_initPos;

        m_bIsDeflecting = false;

        m_bIsActivated = false;
        m_bIsThrown = false;
        m_bIsDeflected = false;
        m_bCanBeThrown = false;
        m_bIsHit = false;

        while (l_col.a < 1f && !m_bIsRemoving)
        {

            l_col.a = Mathf.Clamp(l_col.a + Time.deltaTime, 0, 1);
            m_mat.color = l_col;
            yield return null;
        }

        // The guard is cleared only after the fade-in, so a full reset takes about the delay plus
        // both fades.
        m_bIsResetting = false;
      

    }

    /// <summary>
    /// Sets the removing flag, which stops any reset fade loops. The do-while runs for at least one
    /// frame. About 1 s after the object is fully transparent, its parent GameObject is disabled,
    /// so the object must have a parent.
    /// </summary>
    IEnumerator CRRemove()
    {
        m_bIsRemoving = true;
        Color l_col = m_mat.color;
        do
        {
            l_col.a = Mathf.Clamp(l_col.a - Time.deltaTime, 0, 1);
            m_mat.color = l_col;
            yield return null;
        }
        while (l_col.a > 0);
        m_mat.color = l_col;

        yield return new WaitForSeconds(1f);
        transform.parent.gameObject.SetActive(false);

    }

    public void toggleEnableRotation(bool p_enabled)
    {
        m_rb.freezeRotation = !p_enabled;
    }

    public Vector3 GetVelocity()
    {
        return m_rb.velocity;
    }

    public void SetIsHit(bool p_bIsHit)
    {
        m_bIsHit = p_bIsHit;
    }

    public bool IsHit()
    {
        return m_bIsHit;
    }

    public void SetUseGravity(bool p_bUseGravity)
    {
        // Cached to skip redundant Rigidbody writes; Start takes it from the Rigidbody.
        if (m_bUseGravity == p_bUseGravity)
        {
            return;
        }
        m_rb.useGravity = p_bUseGravity;
        m_bUseGravity = p_bUseGravity;
    }

    public void SetIsDeflecting(bool p_bIsDeflecting)
    {
        m_bIsDeflecting = p_bIsDeflecting;
    }

    public bool IsDeflecting()
    {
        return m_bIsDeflecting;
    }

    public void SetVelocity (Vector3 p_dir)
    {
        m_rb.velocity = p_dir;
    }

   
    public void redFlash()
    {
        StartCoroutine(redFlashCoroutine());
    }

    /// <summary>
    /// Fades to red over 0.25 s, then back over 0.25 s to the colour captured at the start.
    /// Color.Lerp clamps its factor, so each phase ends exactly on its target colour.
    /// </summary>
    IEnumerator redFlashCoroutine()
    {
        Color origColor = m_mat.color;
        Color newColor = Color.red;
        float elapsedTime = 0;
        Color currentColor = origColor;


        while (elapsedTime < 0.25f)
        {

            elapsedTime += Time.deltaTime;
            currentColor = Color.Lerp(origColor, newColor, elapsedTime/0.25f);
            m_mat.color = currentColor;
            yield return null;
        }

        elapsedTime = 0;

        while (elapsedTime < 0.25f)
        {

            elapsedTime += Time.deltaTime;
            currentColor = Color.Lerp(newColor, origColor, elapsedTime / 0.25f);
            m_mat.color = currentColor;
            yield return null;
        }
    }

    public void playForceEffect()
    {
        m_forceEffect.Play();
    }

    public void stopForceEffect()
    {
        m_forceEffect.Stop();
    }

    



}
