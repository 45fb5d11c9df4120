/*
 * Moves a knight by lifting it and dropping it on a target tile through animation events. Move
 * marks the tile and starts the pre-move timer; its end disables the collider and raises the view.
 * OnFall snaps the piece onto the tile and destroys what is there, and OnFallEnd restores the
 * collider and starts the post-move timer, whose end clears the tile mark and raises
 * MovementEnded. Init must run first, then UpdateMover each frame so the timers advance.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class HorseMover : MonoBehaviour
{
    public Action MovementEnded;

    #region precached components
    Collider2D m_Collider;

    public Collider2D Collider
    {
        get
        {
            if (!m_Collider)
            {
                m_Collider = GetComponentInChildren<Collider2D>();
            }

            return m_Collider;
        }
    }
    #endregion
    protected CustomTimer _delayBeforeMovingTimer;
    protected CustomTimer _delayAfterMovingTimer;

    Tile _targetTile;


    private KnightView knightView;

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

    public void Init(MoverData_SO moverData, int playerID)
    {
        _delayBeforeMovingTimer = new CustomTimer(moverData.DelayBeforeMovingTimer);
        _delayBeforeMovingTimer.AddUnityEvent(OnDelayBeforeMovingTimerEnded);

        _delayAfterMovingTimer = new CustomTimer(moverData.DelayAfterMovingTimer);
        _delayAfterMovingTimer.AddUnityEvent(OnDelayAfterMovingTimerEnded);

        knightView = GetComponentInChildren<KnightView>();
    }

    void OnDelayBeforeMovingTimerEnded()
    {
        // The airborne knight takes no collisions until OnFallEnd re-enables the collider.
        Collider.enabled = false;
        knightView.OnMoveStart();
        knightView.Rise();
    }

    protected virtual void OnDelayAfterMovingTimerEnded()
    {
        // Cleared only here, so the tile stays marked through the jump and the landing delay.
        _targetTile.knightIncoming = false;
        MovementEnded?.Invoke();
    }

    public void Move(Tile targetTile)
    {
        _targetTile = targetTile;
        _targetTile.knightIncoming = true;

        _delayBeforeMovingTimer.Start();
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Activating);
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Impact);
    }

    #region called from animation event
    public void OnFall()
    {
        transform.position = VectorUtils.CoordsToVector3(_targetTile.TileCoords);
        // The piece on the target tile is destroyed whatever its player.
        _targetTile.CurrentPiece?.DestroyPiece();
        for (int i = 0; i < _targetTile.Kings.Count; i++)
        {
            // Kings of the knight's own player are spared; each other king on the tile is
            // destroyed with its own splatter and impact sounds.
            if (_targetTile.Kings[i].id != GetComponent<Horse>().PlayerID)
            {
                Destroy(_targetTile.Kings[i].gameObject);
                Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.King_Splatter);
                Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Impact);
            }
        }
    }


    public void OnFallEnd()
    {
        Collider.enabled = true;
        _delayAfterMovingTimer.Start();
        EventManager.PieceImpact?.Invoke();
    }
    #endregion

    public void UpdateMover()
    {
        // Both timers are used without null checks, so Init must come first.
        if (_delayBeforeMovingTimer.IsActive)
        {
            _delayBeforeMovingTimer.Clock();
        }

        if (_delayAfterMovingTimer.IsActive)
        {
            _delayAfterMovingTimer.Clock();
        }
    }
}
