/*
 * Holds a piece's sprites and feedback effects and tints them with the owning player's colour.
 * Piece calls Init once and then the On* hooks as its state changes; subclasses may override the
 * alert and move hooks.
 */
using UnityEngine;

public class PieceView : MonoBehaviour
{
    public SpriteRenderer pieceSprite;
    public SpriteRenderer outline;
    public SpriteRenderer spawnGlow;

    [Header("Feedback")]
    public Shaker shaker;
    public AfterImageHandler afterImageHandler;
    public ScaleTweener outlineScaleTweener;
    public ColorTweener outlineColorTweener;
    public ColorTweener spawnGlowColorTweener;

    public GameObject deathParticle;

    protected int id;

    public void Init(int id, PieceData_SO data)
    {
        this.id = id;

        outline.sprite = data.outline;
        spawnGlow.sprite = data.outline;
        pieceSprite.sprite = data.pieceSprite[id];
        afterImageHandler?.Init(data.outline, id);

        // Two tints of the player colour, one at alpha 0.6 and one fully transparent; the outline
        // tweener gets the transparent one first, and the spawn glow gets them the other way
        // round.
        Color color0 = Singleton<GameManager>.singleInstance.colors[id];
        color0.a = 0.6f;
        Color color1 = color0;
        color1.a = 0;

        outline.color = Singleton<GameManager>.singleInstance.colors[id];
        spawnGlow.color = Singleton<GameManager>.singleInstance.colors[id];

        outlineColorTweener.SetColors(color1, color0);
        spawnGlowColorTweener.SetColors(color0, color1);
    }

    public void OnSpawn()
    {
        spawnGlowColorTweener.Play();

        // The outline starts hidden so the idle colour tween can bring it in.
        var tmp = outline.color;
        tmp.a = 0f;
        outline.color = tmp;
    }
    public void OnIdle()
    {
        outlineColorTweener.Play();
    }
    public virtual void OnAlert()
    {
        shaker.Wake();
        outlineScaleTweener.Play();
    }

    public virtual void OnMoveStart()
    {
        afterImageHandler.Wake();
    }
    public virtual void OnMoveEnd()
    {
        afterImageHandler.Sleep();
    }

    public void OnDelay()
    {
        outlineColorTweener.Play(null, true);
    }

    public void OnDeath()
    {
        // Spawned as a separate object so the particles outlive the piece, which is destroyed
        // right after; the object is removed one second later.
        GameObject go = Instantiate(deathParticle, transform.position, Quaternion.identity);
        go.GetComponent<ParticleSystem>()?.Play();
        Destroy(go, 1f);
    }
}
