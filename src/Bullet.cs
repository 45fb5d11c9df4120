/*
 * Moves a projectile forward along its up axis each physics step, colours it for the shooting
 * player, and destroys it on the first wall, piece or opposing player it touches. Init must run
 * first: it sets the owner id, the heading and the starting knockback, which then decays every
 * frame toward a floor and is applied to any player hit.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed;
    public float maxKnockbackForce;
    public float minKnockbackForce;
    public float knockbackForceDecayPerSecond;

    float knockbackForce;
    int id;

    Rigidbody2D Rigidbody2D { get { return m_Rigidbody2D == null ? m_Rigidbody2D = GetComponent<Rigidbody2D>() : m_Rigidbody2D; } }
    Rigidbody2D m_Rigidbody2D;

    SpriteRenderer SpriteRenderer { get { return m_SpriteRenderer == null ? m_SpriteRenderer = GetComponentInChildren<SpriteRenderer>() : m_SpriteRenderer; } }
    SpriteRenderer m_SpriteRenderer;

    void FixedUpdate()
    {
        Rigidbody2D.MovePosition(transform.position + transform.up * speed * Time.deltaTime);
    }

    private void LateUpdate()
    {
        // Decays linearly and clamps at the minimum; e.g. max 10, decay 4 per second and min 2
        // give 6 after one second and 2 from the second second onward.
        knockbackForce -= knockbackForceDecayPerSecond * Time.deltaTime;
        if (knockbackForce <= minKnockbackForce) knockbackForce = minKnockbackForce;

    }

    public void Init(int id, Vector2 dir)
    {
        this.id = id;
        transform.up = dir;
        knockbackForce = maxKnockbackForce;

        SpriteRenderer.color = Singleton<GameManager>.singleInstance.colors[id];
        GetComponentInChildren<TrailRenderer>().startColor = Singleton<GameManager>.singleInstance.colors[id];
        GetComponentInChildren<TrailRenderer>().endColor = Singleton<GameManager>.singleInstance.colors[id];
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Beam_Shot);
    }

    public void Die()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Tile") return;
        PlayerController pc = collision.GetComponent<PlayerController>();

        // && binds tighter than ||, so the owning player's own collider matches nothing here and
        // the bullet passes through it.
        if (collision.tag == "Wall" ||
            collision.tag == "Piece" ||
            pc != null && pc.id != id)
        {
            if (pc != null)
            {
                pc.GetHit(transform.up * knockbackForce);
                EventManager.BulletHitPlayer?.Invoke(id);
            }
            Die();
        }
    }
}
