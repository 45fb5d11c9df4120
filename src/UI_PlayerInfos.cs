/*
 * Shows one player's next summon piece in the HUD, keeping only the shared EventManager events
 * that match playerId. A full gauge starts the piece and outline color and position tweens once. A
 * piece change swaps both sprites and stops and resets all four tweens, ready for the next full
 * gauge.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfos : MonoBehaviour
{
    public int playerId;

    [Space(10)]
    public Image summonPiece;
    public Image summonPieceOutline;

    private void OnEnable()
    {
        EventManager.SummonGaugeUpdated += OnSummonGaugeUpdated;
        EventManager.SummonPieceChanged += OnSummonPieceChanged;
    }

    private void OnDisable()
    {
        EventManager.SummonGaugeUpdated -= OnSummonGaugeUpdated;
        EventManager.SummonPieceChanged -= OnSummonPieceChanged;
    }

    void OnSummonGaugeUpdated(int id, float progress)
    {
        if (id != playerId)
            return;

        // The IsPlaying check keeps a repeated full-gauge event from restarting tweens already
        // running.
        if (progress >= 1f && !summonPiece.GetComponent<ColorTweener>().IsPlaying)
        {
            summonPiece.GetComponent<ColorTweener>().Play();
            summonPieceOutline.GetComponent<ColorTweener>().Play();

            summonPieceOutline.GetComponent<PositionTweener>().Play();
            summonPiece.GetComponent<PositionTweener>().Play();
        }
    }

    void OnSummonPieceChanged(int id, PieceData_SO piece)
    {
        if (id != playerId)
            return;

        // Sprites are indexed by player id, so each piece needs one sprite per player.
        summonPiece.sprite = piece.pieceSprite[id];
        summonPieceOutline.sprite = piece.outline;

        summonPiece.GetComponent<ColorTweener>().Stop();
        summonPiece.GetComponent<ColorTweener>().ResetTween(true);
        
        summonPiece.GetComponent<PositionTweener>().Stop();
        summonPiece.GetComponent<PositionTweener>().ResetTween(true);

        summonPieceOutline.GetComponent<PositionTweener>().Stop();
        summonPieceOutline.GetComponent<PositionTweener>().ResetTween(true);

        summonPieceOutline.GetComponent<ColorTweener>().Stop();
        summonPieceOutline.GetComponent<ColorTweener>().ResetTween(true);
    }
}
