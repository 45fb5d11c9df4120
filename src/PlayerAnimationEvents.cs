/// <summary>
/// Passes the casting-end animation event on to the parent player's PlayerSummon.
/// </summary>
public class PlayerAnimationEvents : PlayerComponent
{
    public void OnCastingEnd()
    {
        PlayerController.PlayerSummon.OnCastEnd();
    }
}
