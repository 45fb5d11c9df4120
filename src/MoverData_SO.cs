/*
 * Holds designer-set movement tuning as an asset made from the Components/MoverData menu. It
 * stores delay timers for before and after a move, a top speed with an acceleration timer and
 * curve, and a timer with separate curves for motion after hitting a wall or an enemy. Each field
 * is serialized privately and exposed only through a read-only property.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Components/MoverData")]
public class MoverData_SO : ScriptableObject
{
    [Header("Delay")]
    [SerializeField]
    CustomTimer _delayBeforeMovingTimer;
    public CustomTimer DelayBeforeMovingTimer => _delayBeforeMovingTimer;

    [SerializeField]
    CustomTimer _delayAfterMovingTimer;
    public CustomTimer DelayAfterMovingTimer => _delayAfterMovingTimer;

    [Header("Movement")]
    [SerializeField]
    float _maxSpeed;
    [SerializeField]
    CustomTimer _accelTimer;
    [SerializeField]
    AnimationCurve _accelCurve;

    [Header("On Movement Ended")]
    [SerializeField]
    CustomTimer _movementAfterHitTimer;
    [SerializeField]
    AnimationCurve _curveOnWallHit;
    [SerializeField]
    AnimationCurve _curveOnEnemyHit;

    public CustomTimer AccelTimer => _accelTimer;
    public AnimationCurve AccelCurve => _accelCurve;
    public AnimationCurve CurveOnWallHit => _curveOnWallHit;
    public AnimationCurve CurveOnEnemyHit => _curveOnEnemyHit;
    public float MaxSpeed => _maxSpeed;
    public CustomTimer MovementAfterHitTimer => _movementAfterHitTimer;
}
