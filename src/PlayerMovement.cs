/*
 * Moves the player body each physics step by adding walking speed, taken from movementEaser
 * according to whether input arrived, to the controller's knockback velocity. Because FixedUpdate
 * reads the moving flag and then clears it, Move must be called before every physics step to keep
 * walking. Dash briefly scales walking speed and is gated by a cooldown. The after-image effect
 * wakes on a dash and sleeps when the cooldown runs out.
 */
using UnityEngine;

public class PlayerMovement : PlayerComponent
{
    public float Speed { get; private set; }

    [Header("Movement")]
    public Easer movementEaser;
    bool moving;
    Vector2 walkDir;

    [Header("Dash")]
    public float dashModifier;
    public float dashDuration;
    float dashTime;
    public AnimationCurve dashDecay;
    public float dashCooldown;
    float dashCooldownTime;
    bool dashing;
    AfterImageHandler AfterImageHandler
    {
        get
        {
            if (m_AfterImageHandler != null)
                return m_AfterImageHandler;
            return m_AfterImageHandler = GetComponentInChildren<AfterImageHandler>();
        }
    }
    AfterImageHandler m_AfterImageHandler;

    public float SpeedModifier
    {
        get
        {
            // dashTime/dashDuration runs from 0 to 1 over a dash, and the curve's value blends
            // from dashModifier to 1. For example, a modifier of 3 and a curve value of 0.5 scale
            // speed by 2.
            return Mathf.Lerp(dashModifier, 1f, dashDecay.Evaluate(dashTime / dashDuration));
        }
    }

    Rigidbody2D m_Rigidbody2D;
    public Rigidbody2D Rigidbody2D
    {
        get
        {
            if (m_Rigidbody2D != null)
                return m_Rigidbody2D;
            return m_Rigidbody2D = GetComponent<Rigidbody2D>();
        }
    }

    private void Start()
    {
        dashTime = dashDuration;
        // Starting with the cooldown already full allows a dash straight away.
        dashCooldownTime = dashCooldown;
        AfterImageHandler.Init(null, PlayerController.id);
    }

    private void FixedUpdate()
    {
        Speed = movementEaser.GetValue(moving);
        moving = false;

        if (dashing)
        {
            dashTime += Time.fixedDeltaTime;
            if (dashTime >= dashDuration)
                dashing = false;
        }
        if (dashCooldownTime < dashCooldown)
        {
            dashCooldownTime += Time.fixedDeltaTime;
            if (dashCooldownTime >= dashCooldown)
                AfterImageHandler.Sleep();
        }

        if (Speed + PlayerController.Velocity.magnitude > 0f)
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so knockback and walking
            // are both integrated per physics step.
            Rigidbody2D.MovePosition((Vector2)transform.position + PlayerController.Velocity * Time.deltaTime + walkDir * Speed * SpeedModifier * Time.deltaTime);
        }
        // Animation plays faster in step with the dash boost and returns to normal speed as it
        // decays.
        PlayerController.Animator.speed = SpeedModifier;
    }

    public void Move(Vector2 axis)
    {
        if (axis.magnitude > 0f)
        {
            moving = true;
            walkDir = axis.normalized;
        }
        else
        {
            moving = false;
        }
    }

    public void Dash()
    {
        if (dashCooldownTime < dashCooldown)
            return;

        dashing = true;
        dashTime = 0f;
        dashCooldownTime = 0f;
        AfterImageHandler.Wake();
    }
}
