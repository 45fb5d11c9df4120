/*
 * Keeps music and SFX volume in PlayerPrefs, clamped to 0..1 on write. Unset values read as 0.5
 * for music and 0.75 for SFX.
 */
using UnityEngine;

public static class SaveData
{
    public static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("MusicVolume", 0.5f); }
        set { PlayerPrefs.SetFloat("MusicVolume", Mathf.Clamp01(value)); }
    }

    public static float SFXVolume
    {
        get { return PlayerPrefs.GetFloat("SFXVolume", 0.75f); }
        set { PlayerPrefs.SetFloat("SFXVolume", Mathf.Clamp01(value)); }
    }
}
