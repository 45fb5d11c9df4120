/*
 * Manages this player's summon. A gauge fills over time and when this player's bullets hit, and
 * each frame a target tile is picked under the aim point; when the gauge is full, a preview sprite
 * is shown there. Summon spends the full gauge to spawn the current piece on that tile and starts
 * a cast, which blocks PlayerController buttons until OnCastEnd. It then advances through the
 * early, mid and late piece lists as one sequence, with the mid list shuffled once in Init. Gauge
 * and piece changes are announced through EventManager for the HUD.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSummon : PlayerComponent
{
    public Image summonCircle;
    public float maxGauge;
    public float gaugePerSecond;
    public float gaugePerHit;
    float currentGauge;
    public bool IsCharged => currentGauge / maxGauge >= 1f;

    public PieceData_SO CurrentPiece { get; private set; }
    [Space(10)]
    public List<PieceData_SO> earlyGamePieces = new List<PieceData_SO>();
    public List<PieceData_SO> midGamePieces = new List<PieceData_SO>();
    public List<PieceData_SO> lateGamePieces = new List<PieceData_SO>();
    int currentPieceIndex;
    int currentPhaseIndex;
    /// <summary>
    /// Index of the last piece across the three lists taken as one sequence; for example, 2 early,
    /// 3 mid and 1 late pieces give 5.
    /// </summary>
    int MaxPieceIndex => earlyGamePieces.Count + midGamePieces.Count + lateGamePieces.Count - 1;

    [Space(10)]
    public GameObject summonPreview;
    public LayerMask tileLayer;
    public Tile TargetSummonTile { get; private set; }

    public bool Casting { get;private set; }

    private void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        EventManager.BulletHitPlayer += OnBulletHit;
    }

    private void OnDisable()
    {
        EventManager.BulletHitPlayer -= OnBulletHit;
    }

    private void LateUpdate()
    {
        if (currentGauge < maxGauge)
        {
            currentGauge += gaugePerSecond * Time.deltaTime;
            summonCircle.fillAmount = currentGauge / maxGauge;
            if (currentGauge >= maxGauge)
            {
                summonCircle.GetComponent<ScaleTweener>().Play();
                summonCircle.GetComponent<ColorTweener>().Play();
                currentGauge = maxGauge;
            }
            EventManager.SummonGaugeUpdated?.Invoke(PlayerController.id, currentGauge / maxGauge);
        }

        // The aim point lies one unit from the player along the normalized AimDir, or on the
        // player when AimDir is zero.
        Vector3 aimPoint = transform.position + (Vector3)PlayerController.PlayerGun.AimDir - Vector3.back;
        var hit = Physics2D.Linecast(aimPoint, aimPoint + Vector3.forward * 2f, tileLayer);
        if (hit.transform != null)
        {
            var tile = hit.transform.GetComponent<Tile>();
            var piece = tile.CurrentPiece;
            var kings = tile.Kings;
            // A tile is a valid target only when it holds no piece and no player;
            // PlayerTileDetector registers players on tiles as kings.
            TargetSummonTile = (piece == null && kings.Count == 0 ? tile : null);
        }
        else
        {
            TargetSummonTile = null;
        }
        if (TargetSummonTile == null)
        {
            summonPreview.gameObject.SetActive(false);
        }


        // The preview is turned on whenever the gauge is full and the target tile is free; it is
        // then kept following the target below.
        if (IsCharged)
        {
            if (TargetSummonTile == null)
            {
                summonPreview.gameObject.SetActive(false);
            }
            else
            {
                // Sprite and colors are set only when the preview turns on, so they reflect the
                // piece current at that moment; alphas of 0.5 and 0.8 are the two ends of its
                // color tween.
                if (!summonPreview.gameObject.activeInHierarchy)
                {
                    summonPreview.gameObject.SetActive(true);
                    Color a, b;
                    a = GameManager.singleInstance.colors[PlayerController.id];
                    b = a;

                    a.a = 0.5f;
                    b.a = 0.8f;
                    summonPreview.GetComponent<SpriteRenderer>().sprite = CurrentPiece.pieceSprite[PlayerController.id];
                    summonPreview.GetComponent<ColorTweener>().SetColors(a, b);
                    summonPreview.GetComponent<ColorTweener>().Play();
                }
            }
        }

        if (summonPreview.gameObject.activeInHierarchy && TargetSummonTile != null)
        {
            summonPreview.transform.position = TargetSummonTile.transform.position;
        }
    }

    void Init()
    {
        // Needs at least one early piece, or the index throws.
        CurrentPiece = earlyGamePieces[0];
        EventManager.SummonPieceChanged?.Invoke(PlayerController.id, CurrentPiece);

        // Sorting on a random key shuffles the mid list each time Init runs; the early and late
        // lists keep their authored order.
        midGamePieces = midGamePieces.OrderBy(x => Random.value).ToList();

        summonPreview.gameObject.SetActive(false);

        summonCircle.color = GameManager.singleInstance.colors[PlayerController.id];
        Color a = GameManager.singleInstance.colors[PlayerController.id];
        Color b = a;
        // The circle rests at the faded 0.45 alpha, and its tween runs from faded to full color.
        b.a = 0.45f;
        summonCircle.GetComponent<ColorTweener>().SetColors(b, a);
        summonCircle.color = b;
    }

    public void Summon()
    {
        // The check uses the raw gauge, which means the same as IsCharged.
        if (currentGauge < maxGauge || TargetSummonTile == null)
            return;
        currentGauge = 0f;

        var pawn = Instantiate(CurrentPiece.PiecePrefab).GetComponent<Piece>();
        pawn.transform.position = TargetSummonTile.transform.position;
        pawn.Init(PlayerController.id);
        Casting = true;
        PlayerController.Animator.SetBool("Casting", true);
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.King_Summoning, Vector3.zero);

        // For example, with 2 early, 3 mid and 1 late piece, indices 0-1 are early, 2-4 are the
        // shuffled mid pieces and 5 is late; at 5 the index stops growing and the last piece
        // repeats.
        if (currentPieceIndex < MaxPieceIndex)
        {
            currentPieceIndex++;

            if (currentPieceIndex < earlyGamePieces.Count)
            {
                CurrentPiece = earlyGamePieces[currentPieceIndex];
            }
            else if (currentPieceIndex < midGamePieces.Count + earlyGamePieces.Count)
            {
                CurrentPiece = midGamePieces[currentPieceIndex - earlyGamePieces.Count];
            }
            else if (currentPieceIndex < lateGamePieces.Count + midGamePieces.Count + earlyGamePieces.Count)
            {
                CurrentPiece = lateGamePieces[currentPieceIndex - earlyGamePieces.Count - midGamePieces.Count];
            }
            else
            {
                CurrentPiece = lateGamePieces.Last();
            }
        }
        // Raised even when the piece is unchanged, which makes the HUD reset its ready tweens
        // after every summon.
        EventManager.SummonPieceChanged?.Invoke(PlayerController.id, CurrentPiece);
    }

    void OnBulletHit(int shooterID)
    {
        if (shooterID == PlayerController.id)
        {
            // Hits are ignored once the gauge is full. This path does not clamp, so one hit can
            // push the gauge past maxGauge: 90 plus 20 gives 110 of 100.
            if (currentGauge >= maxGauge)
                return;

            currentGauge += gaugePerHit;
            summonCircle.fillAmount = currentGauge / maxGauge;

            if (currentGauge >= maxGauge)
            {
                summonCircle.GetComponent<ScaleTweener>().Play();
                summonCircle.GetComponent<ColorTweener>().Play();
            }

            EventManager.SummonGaugeUpdated?.Invoke(shooterID, currentGauge / maxGauge);
        }
    }

    public void OnCastEnd()
    {
        Casting = false;
        PlayerController.Animator.SetBool("Casting", false);
    }
}
