/*
 * Holds shared game-wide notifications as public static delegate fields, so any code can
 * subscribe, replace or invoke them without a reference to the other side.
 */
using System;
using System.Collections.Generic;

public static class EventManager
{
    /// <summary>
    /// These are plain fields, not events, so assigning with = drops every existing subscriber.
    /// </summary>
    public static Action<int, float> SummonGaugeUpdated;

    public static Action<int> BulletHitPlayer;
    public static Action<int, PieceData_SO> SummonPieceChanged;
    public static Action<List<Tile>, int> PieceAlerted;

    public static Action PieceImpact;

    public static Action PlayerDeath;

    public static Action PlayMainMenuMusic;

    public static Action PlayInGameMusic;

}
