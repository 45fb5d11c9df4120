/*
 * Aims and fires this player's bullets. Aim stores a normalized direction, turns the pointer and
 * flips the sprite. Shoot spawns a bullet at the pointer, tagged with the player id. A cooldown
 * counted down in FixedUpdate limits the fire rate.
 */
using UnityEngine;

public class PlayerGun : PlayerComponent
{
    public float cooldown;
    float cooldownTime;

    [Space(10)]
    public GameObject pointerAnchor;

    [Header("Prefabs")]
    public GameObject bulletPrefab;

    public Vector2 AimDir { get; private set; }

    private void Start()
    {
        pointerAnchor.GetComponentInChildren<SpriteRenderer>().color = GameManager.singleInstance.colors[PlayerController.id];
    }

    private void FixedUpdate()
    {
        if (cooldownTime > 0f)
            cooldownTime -= Time.fixedDeltaTime;
    }

    public void Aim(Vector2 axis)
    {
        AimDir = axis.normalized;
        pointerAnchor.transform.up = axis;
        GetComponentInChildren<SpriteRenderer>().flipX = axis.x > 0;
    }

    public void Shoot()
    {
        // cooldownTime starts at 0, so the first shot is allowed at once; each shot then blocks
        // firing for cooldown seconds.
        if (cooldownTime > 0f)
            return;

        var bullet = Instantiate(bulletPrefab).GetComponent<Bullet>();
        bullet.transform.position = pointerAnchor.transform.position;
        bullet.Init(PlayerController.id, AimDir);
        cooldownTime = cooldown;
    }
}
