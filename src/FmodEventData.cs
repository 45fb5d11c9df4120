/*
 * Asset pairing a tag with an FMOD event path and parameter names; FmodManager indexes these by
 * tag.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/FMOD Event Data")]
public class FmodEventData : ScriptableObject
{
    public string eventTag;

    [EventRef]
    public string eventPath;

    public string[] parametersName;
}
