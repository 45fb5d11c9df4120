/*
 * Tweens the colour of whatever visual component sits on the same object, using the Tweener base
 * class to drive progress. The first access to VisualType looks up every supported component and
 * picks one by priority: CanvasGroup, then Image, then Text or TextMeshProUGUI, then
 * SpriteRenderer, then MeshRenderer. Each frame the current segment's origin and target colours
 * are blended and written to that component. SetColors and SetCurve only touch the first tween
 * data entry, which fits single-segment colour tweens such as the after-image fade.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorTweener : Tweener<ColorTweenData>
{
    protected CanvasGroup canvasGroup;
    protected Image image;
    protected Text text;
    protected TextMeshProUGUI textMesh;
    protected SpriteRenderer sprite;
    protected MeshRenderer mesh;
    /// <summary>
    /// A value of None means detection has not run or found nothing. When nothing is found, the
    /// component search repeats on every access.
    /// </summary>
    protected VisualComponentTypes m_VisualType;

    protected VisualComponentTypes VisualType
    {
        get
        {
            //Setup the ColorTweener search mechanism.
            if (m_VisualType is VisualComponentTypes.None)
            {
                canvasGroup = GetComponent<CanvasGroup>();
                image = GetComponent<Image>();
                text = GetComponent<Text>();
                textMesh = GetComponent<TextMeshProUGUI>();
                sprite = GetComponent<SpriteRenderer>();
                mesh = GetComponent<MeshRenderer>();

                // The else-if chain sets the priority. An object with both a CanvasGroup and an
                // Image has only its CanvasGroup alpha tweened.
                if (canvasGroup)
                {
                    m_VisualType = VisualComponentTypes.CanvasGroup;
                }
                else if (image)
                {
                    m_VisualType = VisualComponentTypes.Image;
                }
                else if (text || textMesh)
                {
                    m_VisualType = VisualComponentTypes.Text;
                }
                else if (sprite)
                {
                    m_VisualType = VisualComponentTypes.Sprite;
                }
                else if (mesh)
                {
                    m_VisualType = VisualComponentTypes.Mesh;
                }
            }
            return m_VisualType;
        }
    }

    protected Color lerpColor;

    /// <summary>
    /// Writes only tweenDatas[0], so the list must already hold at least one entry.
    /// </summary>
    public void SetColors(Color origin, Color target)
    {
        this.tweenDatas[0].origin = origin;
        this.tweenDatas[0].target = target;
    }

    public void SetCurve(AnimationCurve curve)
    {
        this.tweenDatas[0].curve = curve;
    }

    protected override void InterpolateTween(TweenData tween, float progress)
    {
        if (VisualType is VisualComponentTypes.None)
        {
            Debug.LogError("Trying to tween color of an uncolored object.");
            return;
        }

        // Color.Lerp clamps progress to 0..1, so overshooting progress values cannot push colours
        // past their endpoints.
        lerpColor = Color.Lerp((tween as ColorTweenData).origin, (tween as ColorTweenData).target, progress);
        switch (VisualType)
        {
            case VisualComponentTypes.None:
                break;
            case VisualComponentTypes.CanvasGroup:
                // A CanvasGroup carries no colour, so only the blended alpha is applied.
                canvasGroup.alpha = lerpColor.a;
                return;
            case VisualComponentTypes.Image:
                image.color = lerpColor;
                return;
            case VisualComponentTypes.Text:
                // When both text components exist, the legacy Text wins and TextMeshProUGUI is
                // left untouched.
                if (text) text.color = lerpColor;
                else textMesh.color = lerpColor;
                return;
            case VisualComponentTypes.Sprite:
                sprite.color = lerpColor;
                return;
            case VisualComponentTypes.Mesh:
                // Reading mesh.material gives the renderer its own material instance, so other
                // objects sharing the material are not recoloured. The colour goes to the
                // "_BaseColor" shader property.
                mesh.material.SetColor("_BaseColor", lerpColor);
                return;
        }
    }
}
