/*
 * Leaves a trail of fading copies of a sprite behind the object for a set time. Init fixes the
 * copy's colour from the player's colour at originAlpha, with a target of the same colour at zero
 * alpha. Wake spawns one copy and starts the timers. LateUpdate then spawns another copy every
 * afterImageDelay seconds until effectDuration has passed. Each copy is placed at the handler's
 * position at spawn time, and its ColorTweener fades it over afterImageDuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class AfterImageHandler : PlayerComponent
{
    public int playerID;
    public GameObject afterImagePrefab;
    public Sprite sprite;

    /// <summary>
    /// Seconds after Wake during which LateUpdate keeps spawning copies.
    /// </summary>
    public float effectDuration;
    private float effectTime;

    [Tooltip("The duration for each image spawned")]
    public float afterImageDuration;
    /// <summary>
    /// Seconds between spawns. With a delay of 0.05 and an effectDuration of 0.3, Wake's copy is
    /// followed by about six more.
    /// </summary>
    public float afterImageDelay;
    private float afterImageTime;

    /// <summary>
    /// Alpha each copy starts at before fading to zero.
    /// </summary>
    public float originAlpha;

	public AnimationCurve curve;
    private bool active;
    
    private Color originColor;
    private Color targetColor;

    private List<AfterImage> afterImages = new List<AfterImage>();

    /// <summary>
    /// Call this before Wake. Until then both colours keep their default of transparent black. A
    /// null sprite keeps the one set in the inspector.
    /// </summary>
    public void Init(Sprite _sprite, int id)
    {
        if (_sprite != null)
        {
            sprite = _sprite;
        }
        originColor = Singleton<GameManager>.singleInstance.colors[id];
        originColor.a = originAlpha;
        targetColor = originColor;
        // Only alpha differs between the two colours, so the tween fades the copy without shifting
        // its hue.
        targetColor.a = 0;
    }

    private void LateUpdate()
    {
        if (active)
        {
            effectTime += Time.deltaTime;
            afterImageTime += Time.deltaTime;
            if (afterImageTime >= afterImageDelay)
            {
                SpawnAfterImage();
                // The timer is reset to zero rather than reduced by the delay, so time overshot in
                // the spawning frame is dropped and real gaps run slightly longer than the delay.
                afterImageTime = 0;
            }
            // This check comes after spawning, so the frame that ends the effect can still leave
            // one last copy.
            if (effectTime >= effectDuration)
            {
                active = false;
            }
        }
    }

    /// <summary>
    /// Calling this during an effect restarts both timers, which extends the trail.
    /// </summary>
    public void Wake()
    {
        SpawnAfterImage();
        effectTime = 0;
        afterImageTime = 0;
        active = true;
    }

    /// <summary>
    /// Only stops new spawns. Copies already placed keep fading until they are destroyed.
    /// </summary>
    public void Sleep()
    {
        active = false;
    }

    private void SpawnAfterImage()
    {
        // The prefab must carry AfterImage, SpriteRenderer and ColorTweener components, because
        // all three are fetched without null checks.
        var afterImage = Instantiate(afterImagePrefab).GetComponent<AfterImage>();
        afterImage.GetComponent<SpriteRenderer>().sprite = sprite;
        afterImage.gameObject.SetActive(true);
        // The position is copied once, so copies stay where they spawned instead of following the
        // object.
        afterImage.transform.position = transform.position;
        // Each copy is destroyed once its fade has run.
        Destroy(afterImage.gameObject, afterImageDuration);

        afterImage.GetComponent<ColorTweener>().SetDuration(afterImageDuration);
        afterImage.GetComponent<ColorTweener>().SetColors(originColor, targetColor);
        afterImage.GetComponent<ColorTweener>().SetCurve(curve);
        afterImage.GetComponent<ColorTweener>().Play();
    }

    private AfterImage GetFirstInactive()
    {
        for (int i = 0; i < afterImages.Count; i++)
        {
            if (!afterImages[i].gameObject.activeInHierarchy)
            {
                return afterImages[i];
            }
        }
        print("We need more afterImages!");
        return null;
    }
}
