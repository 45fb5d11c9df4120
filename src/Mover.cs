/*
 * Slides a piece in a straight line and settles it on a tile. Move starts a pre-move delay whose
 * end enables motion, acceleration and the sliding sound. ProcessMovement, called by the owner
 * each frame, steps the rigidbody until a collision, or one unit of travel for a limited straight
 * pawn, stops it. SetDataToStopMovement then picks a target tile and curve, the after-hit timer
 * eases the piece there, and the after-move delay finally raises MovementEnded.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class Mover : MonoBehaviour
{
    public Action MovementEnded;

    #region precached components
    Transform m_Transform;
    Rigidbody2D m_Rigidbody;

    public Transform Transform
    {
        get
        {
            if (!m_Transform)
            {
                m_Transform = transform;
            }

            return m_Transform;
        }
    }
    public Rigidbody2D Rigidbody
    {
        get
        {
            if (!m_Rigidbody)
            {
                m_Rigidbody = GetComponentInChildren<Rigidbody2D>();
            }

            return m_Rigidbody;
        }
    }
    #endregion
    public Piece _piece;

    private PieceView _pieceView;
    private int _playerID;

    protected CustomTimer _delayBeforeMovingTimer;
    protected CustomTimer _delayAfterMovingTimer;

    private float _maxSpeed;
    private float _currentSpeed;
    private CustomTimer _accelTimer;
    private AnimationCurve _accelCurve;
    /// <summary>
    /// Acceleration curve sampled at the accel timer's progress; the result scales max speed.
    /// </summary>
    private float _AccelProgress => _accelCurve.Evaluate(_accelTimer.Progress);

    private Vector3 _movementDirection;
    private bool _canMove;
    private Vector3 _startingPosition;
    private CustomTimer _movementAfterHitTimer;
    private Vector3 _startPosition;
    private Vector3 _targetPosition;
    public bool MovementAfterHitTimerIsActive
    {
        get
        {
            return _movementAfterHitTimer != null && _movementAfterHitTimer.IsActive;
        }
    }

    private AnimationCurve _curveOnWallHit;
    private AnimationCurve _curveOnEnemyHit;
    private AnimationCurve _targetAnimationCurve;
    /// <summary>
    /// Set by SetDataToStopMovement: wall curve for walls and friendly pieces, enemy curve for
    /// enemy pieces.
    /// </summary>
    private float MovementAfterHitProgress => _targetAnimationCurve.Evaluate(_movementAfterHitTimer.Progress);
    public LayerMask tileLayer;



    private FmodAudioSource slidingSource;
    /// <summary>
    /// Not created in Init, so it must be assigned before the pre-move delay ends. Ticked in
    /// LateUpdate; on expiry the sliding sound stops even if the piece is still sliding.
    /// </summary>
    public CustomTimer timerToStopSlidingSource;


    private void LateUpdate()
    {

        if (timerToStopSlidingSource != null && timerToStopSlidingSource.IsActive)
        {
            timerToStopSlidingSource.Clock();

            if (timerToStopSlidingSource.Expired)
            {
                slidingSource?.Stop();
            }
        }
    }



    #region delay
    public bool DelayBeforeMovingTimerIsActive
    {
        get
        {
            return _delayBeforeMovingTimer != null && _delayBeforeMovingTimer.IsActive;
        }
    }
    public bool DelayAfterMovingTimerIsActive
    {
        get
        {
            return _delayAfterMovingTimer != null && _delayAfterMovingTimer.IsActive;
        }
    }
    #endregion

    void OnCollisionEnter2D(Collision2D collision)
    {

        // Contacts count only while sliding with no timer running, so hits during the delays or
        // the settling ease are ignored.
        if (_piece._currentState != Piece.StateMachine.MovingTowardDirection) return;
        if (_delayBeforeMovingTimer.IsActive || _delayAfterMovingTimer.IsActive || _movementAfterHitTimer.IsActive)
        {
            return;
        }

        PlayerController newKing = collision.collider.GetComponent<PlayerController>();

        // An enemy king in the path is destroyed and execution continues, so the piece stops here
        // too.
        if (newKing && newKing.id != _playerID)
        {
            Destroy(collision.transform.gameObject);
            Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.King_Splatter);
            Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Impact);
        }

        var pieceHit = collision.gameObject.GetComponent<Piece>();
        // pieceHit is null for anything without a Piece, which SetDataToStopMovement treats like a
        // friendly piece.
        SetDataToStopMovement(pieceHit);

        // Ends the rigidbody stepping; from here the after-hit lerp drives the position.
        _canMove = false;

        _movementAfterHitTimer.Start();
        _pieceView.OnMoveEnd();
        _pieceView.OnDelay();
        EventManager.PieceImpact?.Invoke();
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Impact);
        slidingSource?.Stop();
        timerToStopSlidingSource.Stop();
    }

    #region initialization
    public void SetPiece(Piece piece)
    {
        _piece = piece;
    }

    public void Init(MoverData_SO moverData, int playerID, PieceView pieceView)
    {
        _delayBeforeMovingTimer = new CustomTimer(moverData.DelayBeforeMovingTimer);
        _delayBeforeMovingTimer.AddUnityEvent(OnDelayBeforeMovingTimerEnded);

        _maxSpeed = moverData.MaxSpeed;
        _accelTimer = new CustomTimer(moverData.AccelTimer);
        _accelCurve = moverData.AccelCurve;

        _movementAfterHitTimer = new CustomTimer(moverData.MovementAfterHitTimer);
        _movementAfterHitTimer.AddUnityEvent(OnMovementAfterHitEndend);

        _delayAfterMovingTimer = new CustomTimer(moverData.DelayAfterMovingTimer);
        _delayAfterMovingTimer.AddUnityEvent(OnDelayAfterMovingTimerEnded);
        _curveOnEnemyHit = moverData.CurveOnEnemyHit;
        _curveOnWallHit = moverData.CurveOnWallHit;

        _playerID = playerID;

        _pieceView = pieceView;
    }
    #endregion

    protected virtual void OnDelayBeforeMovingTimerEnded()
    {
        _canMove = true;
        _accelTimer.Start();

        slidingSource = Singleton<FmodManager>.singleInstance.Play(FmodEventsTags.Piece_Sliding);
        timerToStopSlidingSource.Start();
    }

    protected virtual void OnMovementAfterHitEndend()
    {
        // Chains the settling ease into the final delay; Init registers this on the after-hit
        // timer.
        _delayAfterMovingTimer.Start();
    }

    protected virtual void OnDelayAfterMovingTimerEnded()
    {
        MovementEnded?.Invoke();
    }

    public void Move(Vector3 dir)
    {
        _startingPosition = transform.position;
        // Normalized so only speed sets the distance per second, whatever dir's length.
        _movementDirection = dir.normalized;
        _delayBeforeMovingTimer.Start();
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Activating);
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Impact);
        _pieceView.OnMoveStart();
    }

    public virtual void ProcessMovement()
    {


        if (_delayBeforeMovingTimer.IsActive)
        {
            _delayBeforeMovingTimer.Clock();
        }

        if (_canMove)
        {

            if (_accelTimer.IsActive)
            {
                _accelTimer.Clock();
                // With max speed 10 and a curve value of 0.5 this gives 5 units per second; once
                // the accel timer stops, the last value is kept.
                _currentSpeed = Mathf.Lerp(0, _maxSpeed, _AccelProgress);
            }
            // Step is direction times speed times frame time, added to the current transform
            // position.
            Rigidbody.MovePosition(Transform.position + _movementDirection * _currentSpeed * Time.deltaTime);

            // A straight pawn with LimitedMovementDistance stops once more than one unit from
            // where Move was called; passing null selects the tile under the piece.
            if (_piece is StraightPawn && (_piece as StraightPawn).StraightPawnData.LimitedMovementDistance && Vector3.Distance(_startingPosition, transform.position) > 1f)
            {
                SetDataToStopMovement(null);
                _canMove = false;

                _movementAfterHitTimer.Start();
                _pieceView.OnMoveEnd();
                _pieceView.OnDelay();
                slidingSource?.Stop();
                timerToStopSlidingSource.Stop();
            }
        }

        if (_movementAfterHitTimer.IsActive)
        {
            _movementAfterHitTimer.Clock();
            // Vector3.Lerp clamps the curve value to 0..1, so the eased position never passes the
            // target tile.
            Transform.position = Vector3.Lerp(_startPosition, _targetPosition, MovementAfterHitProgress);
        }

        if (_delayAfterMovingTimer.IsActive)
        {
            _delayAfterMovingTimer.Clock();
        }
    }

    void SetDataToStopMovement(Piece pieceHit)
    {
        Vector2Int blockingTile;

        if (pieceHit == null || pieceHit.PlayerID == _playerID)
        {
            // Casts along z from ten units in front to ten behind the piece to find the tile
            // collider under its current position.
            var tile = Physics2D.Linecast(
                transform.position + Vector3.forward * 10f,
                transform.position + Vector3.back * 10f,
                tileLayer
            );


            if (tile.transform == null)
            {
                Debug.LogError("Tile not found");
            }

            // The piece settles on the tile it currently overlaps, not on the blocking one.
            blockingTile = tile.transform.GetComponent<Tile>().TileCoords;

            _targetAnimationCurve = _curveOnWallHit;
        }
        else
        {
            _targetAnimationCurve = _curveOnEnemyHit;
            // Against an enemy the piece takes the enemy's tile and the enemy is destroyed.
            blockingTile = pieceHit.CurrentTile.TileCoords;
            pieceHit.DestroyPiece();
        }


        // Tile coords double as world x and y, matching how Grid keys tiles; z is set to 0.
        _targetPosition = new Vector3(
            blockingTile.x,
            blockingTile.y,
            0f
        );
        // The ease starts from wherever the piece stopped.
        _startPosition = Transform.position;
    }
}
