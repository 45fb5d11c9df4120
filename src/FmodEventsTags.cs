/// <summary>
/// Tag strings used with FmodManager lookups; each must equal some FmodEventData.eventTag, or the
/// dictionary lookup in Play or PlayOneShot throws.
/// </summary>
public static class FmodEventsTags
{
    public static string
        Footsteps = "Footsteps",
        Beam_Shot = "Beam_Shot",
        Piece_Breaking = "Piece_Breaking",
        King_Splatter = "King_Splatter",
        King_Summoning = "King_Summoning",
        Piece_Activating = "Piece_Activating",
        Piece_Impact = "Piece_Impact",
        Beam_Impact = "Beam_Impact",
        Horse_jumping = "Horse_jumping",
        Piece_Sliding = "Piece_Sliding",
        BGM_MainMenu = "BGM_MainMenu",
        BGM_InGame = "BGM_InGame",
        Checkmate_GameOver = "Checkmate_GameOver",
        UIButton = "UIButton",
        FightVoice = "FightVoice";

}
