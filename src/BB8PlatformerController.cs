/*
 * Wraps a Rigidbody-driven character root and its child transforms (pivot, head, body model and
 * two flaps) behind get/set methods. Each transform accessor takes a TransformReturnType: World
 * selects world space and any other value selects local space. Awake caches the root transform and
 * the Rigidbody on the same GameObject, so every root and velocity method depends on Awake having
 * run and on a Rigidbody being present. The flaps are animated with TweenCustom tweens that run
 * from 0 to 1 and are mapped to a rotation on each frame.
 */
using UnityEngine;

public class BB8PlatformerController : MonoBehaviour
{
    [Header("General")]
    [SerializeField] private Transform m_tPivot;
    [SerializeField] private Transform m_tHead;    
    [SerializeField] private Transform m_tBB8ModelParent;
    [SerializeField] private Transform m_tBB8Model;
    [SerializeField] private Transform m_tFlap1;
    [SerializeField] private Transform m_tFlap2;

    /// <summary>
    /// Cached root transform and Rigidbody, assigned only in Awake.
    /// </summary>
    private Transform m_t;
    private Rigidbody m_rb;

    private void Awake()
    {
        m_t = transform;
        m_rb = GetComponent<Rigidbody>();
    }

    #region General Utility
    public void SetParent(Transform t)
    {
        // Uses Unity's default SetParent overload, which keeps the world position and rotation
        // rather than the local ones.
        m_t.SetParent(t);
    }

    public void SetPos(Vector3 pos, TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { m_t.position = pos; }
        else
        { m_t.localPosition = pos; }
    }

    public Vector3 GetPos(TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { return m_t.position; }

        return m_t.localPosition;
    }

    public Quaternion GetRot(TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        {
            return m_t.rotation;
        }
        return m_t.localRotation;
    }

    public void SetRot(Quaternion rot, TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { m_t.rotation = rot; }
        else
        { m_t.localRotation = rot; }
    }

    public Vector3 GetVelocity()
    {
        return m_rb.velocity;
    }

    public void SetVelocity(Vector3 v)
    {
        m_rb.velocity = v;
    }

    public void MovePosition(Vector3 pos)
    {
        // Unlike SetPos, this moves the body through the physics step instead of teleporting the
        // transform.
        m_rb.MovePosition(pos);
    }

    public void ToggleIsKinematic(bool isActive)
    {
        m_rb.isKinematic = isActive;
    }

    public void SetLookAt(Vector3 dir)
    {
        // Turns the body model so its forward axis points along dir, measured from the model's own
        // position; the root transform is left unchanged.
        m_tBB8Model.LookAt(m_tBB8Model.position + dir);
    }

    #endregion

    #region Model / pivot

    public void SetModelRot(Quaternion rot, TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { m_tBB8Model.rotation = rot; }
        else
        { m_tBB8Model.localRotation = rot; }
    }

    public Quaternion GetModelRot(TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        {
            return m_tBB8Model.rotation;
        }
        return m_tBB8Model.localRotation;
    }

    public Quaternion GetPivotRot(TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        {
            return m_tPivot.rotation;
        }
        return m_tPivot.localRotation;
    }

    public void SetPivotRot(Quaternion rot, TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { m_tPivot.rotation = rot; }
        else
        { m_tPivot.localRotation = rot; }
    }

    public Vector3 GetPivotPos(TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { return m_tPivot.position; }

        return m_tPivot.localPosition;
    }

    public void SetPivotPos(Vector3 pos, TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { m_tPivot.position = pos; }
        else
        { m_tPivot.localPosition = pos; }
    }

    public void RotatePivot(Vector3 euler)
    {
        // Transform.Rotate applies the angles in the pivot's own local space by default, adding to
        // its current rotation.
        m_tPivot.Rotate(euler);
    }

    #endregion

    #region Head

    public Quaternion GetHeadRot(TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        {
            return m_tHead.rotation;
        }
        return m_tHead.localRotation;
    }

    public void SetHeadRot(Quaternion rot, TransformReturnType trt = TransformReturnType.World)
    {
        if (trt == TransformReturnType.World)
        { m_tHead.rotation = rot; }
        else
        { m_tHead.localRotation = rot; }
    }

    #endregion

    #region Flaps

    /// <summary>
    /// Index 0 selects flap 1 and any other index selects flap 2. The angle always starts at 0,
    /// whatever the flap's current rotation. At val 0.5 the angle is Lerp(0, 90, 0.5) = 45, so flap
    /// 1 gets z -45 and flap 2 gets z +45.
    /// </summary>
    public void StartFlap(int index, float duration)
    {
        float _startAngle = 0f;
        float _targetAngle = 90f;

        GameObject _flap;
        if (index == 0)
        { _flap = m_tFlap1.gameObject; }
        else
        { _flap = m_tFlap2.gameObject; }

        // The tween is keyed on the flap's GameObject and eases out, so most of the opening
        // happens early in the duration.
        TweenCustom.Add(_flap, 0f, 1f, duration,
            (val) =>
            {
                SetFlapsAngle(index, Mathf.Lerp(_startAngle, _targetAngle, val));
            },
            GGEaseFunctions.ExponentialEaseOut);
    }

    /// <summary>
    /// Unlike StartFlap, this tween starts from the rotation the flap has at call time, so a flap
    /// that is only partly open still closes smoothly to identity.
    /// </summary>
    public void EndFlap(int index, float duration)
    {
        GameObject _flap;
        if (index == 0)
        { _flap = m_tFlap1.gameObject; }
        else
        { _flap = m_tFlap2.gameObject; }

        // Captured once, when the method is called; the lambda below lerps from this fixed value.
        Quaternion _startRot = _flap.transform.localRotation;

        TweenCustom.Add(_flap, 0f, 1f, duration,
            (val) =>
            {
                SetFlapsRot(index, Quaternion.Lerp(_startRot, Quaternion.identity, val));
            },
            GGEaseFunctions.ExponentialEaseIn);
    }

    /// <summary>
    /// The flaps use opposite signs on z so that they open in mirrored directions.
    /// </summary>
    private void SetFlapsAngle(int index, float angle)
    {
        if (index == 0)
        {
            m_tFlap1.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -angle));
        }
        else
        {
            m_tFlap2.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        }
    }

    private void SetFlapsRot(int index, Quaternion rot)
    {
        if (index == 0)
        {
            m_tFlap1.localRotation = rot;
        }
        else
        {
            m_tFlap2.localRotation = rot;
        }
    }

    #endregion
}
