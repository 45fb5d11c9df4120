/*
 * Base behaviour for a board piece: a three-state machine, stepped every physics tick, that waits
 * out a spawn delay, idles while watching tiles, and charges a target once one appears. Init must
 * run first. It wires the piece to a HorseMover if it is a Horse and to a Mover otherwise,
 * subscribes to MovementEnded to return to Idle, and finds the tile underneath. Subclasses supply
 * the observed tiles and the two scans; CheckForEnemies resets the shared results, runs the king
 * scan before the piece scan, and a found king takes priority when a target is chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Piece : MonoBehaviour
{
    private Rigidbody2D m_Rigidbody;
    private Transform m_Transform;

    private Mover m_Mover;
    private HorseMover m_HorseMover;
    private PieceView m_PieceView;

    [SerializeField]
    protected PieceData_SO _pieceData;

    protected List<Piece> _enemyPiecesFound;
    protected bool _enemyKingFound;
    protected Vector3 _directionTowardKing;

    /// <summary>
    /// Components are looked up on first use and cached; GetComponentInChildren also checks this
    /// object itself.
    /// </summary>
    public Rigidbody2D Rigidbody
    {
        get
        {
            if (m_Rigidbody == null)
            {
                m_Rigidbody = GetComponentInChildren<Rigidbody2D>();
            }
            return m_Rigidbody;
        }
    }
    public Transform Transform
    {
        get
        {
            if (m_Transform == null)
            {
                m_Transform = transform;
            }
            return m_Transform;
        }
    }
    public Mover Mover
    {
        get
        {
            if (m_Mover == null)
            {
                m_Mover = GetComponentInChildren<Mover>();
            }
            return m_Mover;
        }
    }
    /// <summary>
    /// A piece that is moving but inside a delay window still counts as a target or blocker for
    /// StraightPawn scans. Each piece answers by the mover it has.
    /// </summary>
    public bool PieceOnDelayState => this is Horse ? HorsePieceOnDelayState : Mover.DelayBeforeMovingTimerIsActive || Mover.DelayAfterMovingTimerIsActive || Mover.MovementAfterHitTimerIsActive;
    public HorseMover HorseMover
    {
        get
        {
            if (m_HorseMover == null)
            {
                m_HorseMover = GetComponentInChildren<HorseMover>();
            }
            return m_HorseMover;
        }
    }
    /// <summary>
    /// The two delay properties defer to each other by type: a Horse reads its HorseMover timers
    /// and any other piece its Mover timers, so neither call loops back.
    /// </summary>
    public bool HorsePieceOnDelayState => !(this is Horse) ? PieceOnDelayState : HorseMover.DelayBeforeMovingTimerIsActive || HorseMover.DelayAfterMovingTimerIsActive;
    public PieceView PieceView
    {
        get
        {
            if (m_PieceView == null)
            {
                m_PieceView = GetComponentInChildren<PieceView>();
            }
            return m_PieceView;
        }
    }

    public enum StateMachine
    {
        SpawnDelay,
        Idle,
        MovingTowardDirection,
    }
    public int PlayerID { get; private set; }
    /// <summary>
    /// Read by other pieces' scans to decide whether this piece counts as a target or a blocker.
    /// </summary>
    public StateMachine _currentState { get; protected set; }

    public Tile CurrentTile { get; private set; }

    protected virtual void FixedUpdate()
    {
        HandleStateMachine();
    }

    protected virtual void OnDisable()
    {
        // Unsubscribes from the same mover that Init subscribed to.
        if (this is Horse)
        {
            HorseMover.MovementEnded -= OnMovementEnded;
        }
        else
        {
            Mover.MovementEnded -= OnMovementEnded;
        }
    }



    public virtual void Init(int playerID)
    {
        PlayerID = playerID;

        if (this is Horse)
        {
            HorseMover.Init(_pieceData.MoverData, playerID);
            HorseMover.MovementEnded += OnMovementEnded;
        }
        else
        {
            Mover.Init(_pieceData.MoverData, playerID, PieceView);
            Mover.SetPiece(this);

            Mover.MovementEnded += OnMovementEnded;
        }

        // Spawn setup also initialises the view; the tile lookup then builds the observed tiles
        // that the first Idle scan needs.
        SetSpawnDelayState();
        UpdateCurrentTile();
    }

    public LayerMask tileLayer;
    private void UpdateCurrentTile()
    {
        // The LayerMask limits the cast to tileLayer colliders at the piece's position.
        RaycastHit2D hit = Physics2D.Linecast(transform.position + Vector3.forward * 10f, transform.position + Vector3.back * 10f, tileLayer);

        if (hit.transform == null)
        {
            Debug.LogError("Tile not found");
            return;
        }

        Tile tile = hit.transform.GetComponentInChildren<Tile>();
        // Acts only on a tile change: the old tile is cleared, the new one takes this piece, and
        // the observed tiles are rebuilt; on the first call there is no old tile to clear.
        if (CurrentTile != tile)
        {
            CurrentTile?.SetPiece(null);
            CurrentTile = tile;
            CurrentTile.SetPiece(this);
            SetTilesToObserve();
        }
    }
    protected virtual void SetTilesToObserve() { }
    protected virtual void CheckForEnemies()
    {
        // Results are reset on every scan, so the subclass piece scan adds to a fresh list.
        _enemyKingFound = false;
        _enemyPiecesFound = new List<Piece>();

        CheckForEnemyKing();
        CheckForEnemiesPieces();

        // Switches on the first scan that finds anything; otherwise the piece stays Idle and scans
        // again on the next tick.
        if (_enemyKingFound || _enemyPiecesFound.Count > 0)
        {
            SetMovementTowardDirectionState();
        }
    }
    protected virtual void CheckForEnemiesPieces() { }
    protected virtual void CheckForEnemyKing() { }

    protected void HandleStateMachine()
    {
        switch (_currentState)
        {
            case StateMachine.SpawnDelay:
                HandleSpawnDelayState();
                return;
            case StateMachine.Idle:
                HandleIdleState();
                return;
            case StateMachine.MovingTowardDirection:
                HandleMovementTowardDirectionState();
                return;
            default:
                return;
        }
    }

    #region SpawnDelayState
    protected CustomTimer _spawnDelayTimer;

    protected virtual void SetSpawnDelayState()
    {
        _currentState = StateMachine.SpawnDelay;
        // SetIdleState is registered on the timer, which advances only through the Clock calls in
        // HandleSpawnDelayState.
        _spawnDelayTimer = new CustomTimer(_pieceData.SpawnDelayTimer);
        _spawnDelayTimer.AddUnityEvent(SetIdleState);
        _spawnDelayTimer.Start();

        PieceView.Init(PlayerID, _pieceData);
        PieceView.OnSpawn();
    }

    protected virtual void HandleSpawnDelayState()
    {
        if (_spawnDelayTimer.IsActive)
        {
            _spawnDelayTimer.Clock();
        }
    }
    #endregion

    #region Idle
    protected virtual void SetIdleState()
    {
        _currentState = StateMachine.Idle;
        PieceView.OnIdle();
        // Idle non-knight pieces have position and rotation frozen, so collisions cannot push them
        // off their tile.
        if (!(this is Horse)) Rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
    }
    protected virtual void HandleIdleState()
    {
        // Every idle tick re-reads the tile under the piece and then scans; the scan may switch
        // the state.
        UpdateCurrentTile();
        CheckForEnemies();
    }
    #endregion

    #region MovementTowardDirectionState

    protected virtual void SetMovementTowardDirectionState()
    {
        _currentState = StateMachine.MovingTowardDirection;
        PieceView.OnAlert();
        if (!(this is Horse))
        {
            // The second assignment replaces the first, leaving only rotation frozen so the Mover
            // can move the body.
            Rigidbody.constraints = RigidbodyConstraints2D.None;
            Rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            if (this is StraightPawn)
            {
                List<Tile> glowTiles = (this as StraightPawn).tilesToGlow;
                EventManager.PieceAlerted?.Invoke(glowTiles, PlayerID);
            }
        }

        if (_enemyKingFound)
        {
            if (this is Horse)
            {
                Tile kingTile = (this as Horse)._kingTile;
                // If another knight is already headed to that tile, this one goes back to Idle
                // instead of moving.
                if (kingTile.knightIncoming)
                {
                    SetIdleState();
                    return;
                }
                HorseMover.Move(kingTile);
                return;
            }

            Mover.Move(_directionTowardKing);
            return;
        }
        if (_enemyPiecesFound.Count > 0)
        {
            // With no king found, one of the found enemy pieces is picked at random.
            int rand = Random.Range(0, _enemyPiecesFound.Count);
            Piece piece = _enemyPiecesFound[rand];

            if (this is Horse)
            {
                if (piece.CurrentTile.knightIncoming)
                {
                    SetIdleState();
                    return;
                }
                HorseMover.Move(piece.CurrentTile);
                return;
            }
            // A normalised direction in board coordinates; e.g. from (2,2) to (5,6), if
            // CoordsToVector3 keeps x and y, the difference (3,4) becomes (0.6,0.8).
            Vector3 direction = (VectorUtils.CoordsToVector3(piece.CurrentTile.TileCoords) - VectorUtils.CoordsToVector3(CurrentTile.TileCoords)).normalized;
            Mover.Move(direction);
            return;

        }
        // Reached only when called with no targets; CheckForEnemies calls this only after a find.
        Debug.LogError("movement required but 0 targets");
    }

    protected virtual void HandleMovementTowardDirectionState()
    {
        if (this is Horse)
        {
            HorseMover.UpdateMover();
            return;
        }
        Mover.ProcessMovement();
    }

    /// <summary>
    /// Raised by the mover subscribed in Init; it returns the piece to Idle so scanning resumes.
    /// </summary>
    protected virtual void OnMovementEnded()
    {
        SetIdleState();
    }

    #endregion

    public virtual void DestroyPiece()
    {
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Breaking);
        // Death particles are spawned from the view before the GameObject is destroyed.
        PieceView.OnDeath();
        Destroy(gameObject);
    }
}
