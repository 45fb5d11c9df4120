/*
 * Shakes the camera through the assigned shaker: a plain Wake on each piece impact and Wake(5) on
 * player death, subscribed only while enabled.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public Shaker shaker;

    private void OnEnable()
    {
        EventManager.PieceImpact += OnPieceImpact;
        EventManager.PlayerDeath += OnPlayerDeath;
    }

    private void OnDisable()
    {
        EventManager.PieceImpact -= OnPieceImpact;
        EventManager.PlayerDeath -= OnPlayerDeath;
    }

    private void OnPieceImpact()
    {
        shaker.Wake();
    }

    public void OnPlayerDeath()
    {
        shaker.Wake(5);
    }
}
