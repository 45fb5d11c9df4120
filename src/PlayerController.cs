/*
 * Drives one player from the shared static input events, ignoring any event whose id differs from
 * its own. The left stick goes to movement, the right stick to aiming, and buttons to shooting,
 * dashing or summoning on child components that are found lazily. It also holds a knockback
 * velocity, set by GetHit and shrunk by drag each physics step, which PlayerMovement adds when
 * moving the body. The input handlers set the Running and Shooting animator flags and LateUpdate
 * clears both, so each stays set only while its input keeps being raised.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject deathParticle;
    public int id;
    public SpriteRenderer characterSprite;
    public Vector2 Velocity { get; private set; }

    [Header("Physics")]
    public float drag;
    public BoxCollider2D nonTriggerCollider;

    [Header("View")]
    public Color hitFeedbackColor;

    PlayerMovement m_PlayerMovement;
    /// <summary>
    /// Searched for on first use among this object and its children, then cached; the null check
    /// also repeats the search if nothing was found or the cached component was destroyed.
    /// </summary>
    public PlayerMovement PlayerMovement
    {
        get
        {
            if (m_PlayerMovement != null)
                return m_PlayerMovement;
            return m_PlayerMovement = GetComponentInChildren<PlayerMovement>();
        }
    }

    PlayerGun m_PlayerGun;
    public PlayerGun PlayerGun
    {
        get
        {
            if (m_PlayerGun != null)
                return m_PlayerGun;
            return m_PlayerGun = GetComponentInChildren<PlayerGun>();
        }
    }

    PlayerSummon m_PlayerSummon;
    public PlayerSummon PlayerSummon
    {
        get
        {
            if (m_PlayerSummon != null)
                return m_PlayerSummon;
            return m_PlayerSummon = GetComponentInChildren<PlayerSummon>();
        }
    }

    Animator m_Animator;
    public Animator Animator
    {
        get
        {
            if (m_Animator != null)
                return m_Animator;
            return m_Animator = GetComponentInChildren<Animator>();
        }
    }

    private void OnEnable()
    {
        InputManager.LeftAxisInput += OnLeftAxisInput;
        InputManager.RightAxisInput += OnRightAxisInput;
        InputManager.ButtonInput += OnButtonInput;
    }

    private void OnDisable()
    {
        InputManager.LeftAxisInput -= OnLeftAxisInput;
        InputManager.RightAxisInput -= OnRightAxisInput;
        InputManager.ButtonInput -= OnButtonInput;
    }

    /// <summary>
    /// Destruction counts as death unless its scene is unloading: spawns the particle, raises
    /// PlayerDeath and awards the win to the other player (id 0 gives 1, any other id gives 0).
    /// </summary>
    private void OnDestroy()
    {
        if (!gameObject.scene.isLoaded) return;
        Instantiate(deathParticle).transform.position = transform.position + Vector3.back;
        EventManager.PlayerDeath?.Invoke();
        GameManager.singleInstance.GameOver(id == 0 ? 1 : 0);
    }

    private void FixedUpdate()
    {
        if (Velocity.magnitude > 0f)
        {
            var fromVelocity = Velocity;
            // Drag shortens the vector along its own direction by drag times the step. For
            // example, velocity (3,0), drag 10 and step 0.02 give (2.8,0).
            Velocity -= Velocity.normalized * drag * Time.fixedDeltaTime;
            // When a step overshoots past zero, the component's sign flips, so it is set to 0
            // instead of reversing; for example, x of 0.1 minus 0.2 ends at 0, not -0.1.
            if (Mathf.Sign(Velocity.x) != Mathf.Sign(fromVelocity.x))
                Velocity = new Vector2(0f, Velocity.y);
            if (Mathf.Sign(Velocity.y) != Mathf.Sign(fromVelocity.y))
                Velocity = new Vector2(Velocity.x, 0f);
        }
    }

    private void LateUpdate()
    {
        Animator.SetBool("Running", false);
        Animator.SetBool("Shooting", false);
    }

    void OnLeftAxisInput(int id, Vector2 axis)
    {
        // Every controller receives every player's input, so this id check keeps only its own.
        if (this.id != id)
            return;

        PlayerMovement.Move(axis);
        Animator.SetBool("Running", true);
    }

    void OnRightAxisInput(int id, Vector2 axis)
    {
        if (this.id != id)
            return;

        PlayerGun.Aim(axis);
    }

    void OnButtonInput(int id, ControllerButton button, InputType type)
    {
        // No button is acted on while a summon cast plays; Casting stays true until
        // PlayerSummon.OnCastEnd is called.
        if (this.id != id || PlayerSummon.Casting)
            return;

        // Shoot is requested on Hold events and PlayerGun's cooldown limits the actual rate; dash
        // and summon need a Press.
        if (button == ControllerButton.TriggerRight && type == InputType.Hold)
        {
            PlayerGun.Shoot();
            Animator.SetBool("Shooting", true);
        }
        if (button == ControllerButton.TriggerLeft && type == InputType.Press)
        {
            PlayerMovement.Dash();
        }
        if (button == ControllerButton.ButtonRight && type == InputType.Press)
        {
            PlayerSummon.Summon();
        }
    }

    /// <summary>
    /// Replaces any current knockback rather than adding to it; FixedUpdate then decays it and
    /// PlayerMovement adds it into each move.
    /// </summary>
    public void GetHit(Vector2 force)
    {
        Velocity = force;
        characterSprite.GetComponent<ColorTweener>().Play();
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Beam_Impact, Vector3.zero);
    }
}
