/// <summary>
/// Kinds of visual component a tween can drive, with None as zero.
/// </summary>
public enum VisualComponentTypes
{
    None,

    Image,
    Text,
    TextMesh,
    Sprite,
    Mesh,
    CanvasGroup
}
