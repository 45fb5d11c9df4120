/*
 * Loads the configured FMOD banks, maps each event data asset by its tag, and plays events by tag.
 * Sources made by Play stay in a list until Stop stops, releases and removes them; LateUpdate does
 * this automatically for auto-stop sources once FMOD reports them stopped. One-shots never enter
 * the list. Two music sources are swapped when the music events fire, and on quit tracked sources
 * are released before banks are unloaded and the FMOD systems released.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class FmodManager : Singleton<FmodManager>
{
    [System.Serializable]
    public struct BankReference
    {
        [BankRef]
        public string bankName;

        [Tooltip("If true, this will consume more memory but will reduce latency when first playing an Event")]
        public bool preloadBankEvents;
    }

    [Header("Banks")]
    public BankReference[] banksReferences;

    [Header("Buses")]
    [SerializeField] string MasterBusName;

    /// <summary>
    /// Prepended to MasterBusName, so a name of Master gives the path bus:/Master.
    /// </summary>
    const string _BusPrefix = "bus:/";

    FMOD.Studio.Bus MasterBus;

    /// <summary>
    /// Filled once in Awake keyed by eventTag; two assets sharing a tag make Dictionary.Add throw.
    /// </summary>
    Dictionary<string, FmodEventData> dataDictionary = new Dictionary<string, FmodEventData>();

    [Header("Events")]
    public FmodEventData[] events;

    public enum BusType
    {
        Master,
        Music,
        Ambiance,
        SFX
    }

    /// <summary>
    /// Only sources created by Play are tracked here; the PlayOneShot variants are not.
    /// </summary>
    List<FmodAudioSource> activeSources = new List<FmodAudioSource>();

    private FmodAudioSource bgm_MainMenu;
    private FmodAudioSource bgm_InGame;

    protected override void Awake()
    {
        base.Awake();
        // The dictionary must exist before any Play, and banks are loaded and waited on before the
        // bus lookup, since FMOD buses come from loaded banks.
        InitDataDictionary();
        LoadBanks();
        InitBus();
    }

    private void OnEnable()
    {
        // Stops and forgets the main-menu track with fade-out before starting the in-game one; the
        // other handler mirrors this.
        EventManager.PlayInGameMusic += () =>
        {
            bgm_MainMenu?.Stop();
            bgm_MainMenu = null;
            bgm_InGame = Play(FmodEventsTags.BGM_InGame);
        };
        EventManager.PlayMainMenuMusic += () =>
        {
            bgm_InGame?.Stop();
            bgm_InGame = null;
            bgm_MainMenu = Play(FmodEventsTags.BGM_MainMenu);
        };
    }

    private void OnDisable()
    {
        ReleaseAllSources();
        // Assigning null drops every subscriber of these delegates, not only the handlers added in
        // OnEnable.
        EventManager.PlayInGameMusic = null;
        EventManager.PlayMainMenuMusic = null;
    }

    void LateUpdate()
    {
        // Walks backwards because Stop removes the entry from activeSources, which a forward loop
        // would skip over.
        for (int i = activeSources.Count - 1; i >= 0; i--)
        {
            if (activeSources[i].AutoStopSource)
            {
                activeSources[i].EventInstance.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
                if (state == FMOD.Studio.PLAYBACK_STATE.STOPPED)
                {
                    Stop(activeSources[i]);
                }
            }
        }
    }

    /// <summary>
    /// Teardown order: tracked instances first, then banks, then the Studio and core systems.
    /// </summary>
    private void OnApplicationQuit()
    {
        ReleaseAllSources();
        UnloadBanks();
        ReleaseSystem();
    }

    void InitDataDictionary()
    {
        for (int i = 0; i < events.Length; i++)
        {
            dataDictionary.Add(events[i].eventTag, events[i]);
        }
    }

    void InitBus()
    {
        MasterBus = RuntimeManager.GetBus(_BusPrefix + MasterBusName);
        InitBusVolume();
    }

    void LoadBanks()
    {
        for (int i = 0; i < banksReferences.Length; i++)
        {
            RuntimeManager.LoadBank(banksReferences[i].bankName, banksReferences[i].preloadBankEvents);
        }

        // Blocks until every bank requested above has finished loading.
        RuntimeManager.WaitForAllLoads();
    }

    static void UnloadBanks()
    {
        for (int i = 0; i < Singleton<FmodManager>.singleInstance.banksReferences.Length; i++)
        {
            RuntimeManager.UnloadBank(Singleton<FmodManager>.singleInstance.banksReferences[i].bankName);
        }
    }

    static void ReleaseSystem()
    {
        RuntimeManager.StudioSystem.release();
        RuntimeManager.CoreSystem.release();
    }

    public FMOD.Studio.EventInstance CreateInstance(string eventPath)
    {
        return RuntimeManager.CreateInstance(eventPath);
    }

    /// <summary>
    /// An unknown eventTag throws KeyNotFoundException. The source is attached before it is started
    /// and tracked before it is returned.
    /// </summary>
    public FmodAudioSource Play(string eventTag, bool autoStopSource = false, Transform objToAttach = null)
    {
        FmodAudioSource newSource =
            new FmodAudioSource(
                dataDictionary[eventTag],
                dataDictionary[eventTag].eventPath,
                autoStopSource);

        if (objToAttach != null)
        {
            AttachSourceToTransform(newSource, objToAttach);
        }

        activeSources.Add(newSource);
        newSource.EventInstance.start();

        return newSource;
    }

    public FmodAudioSource Play(string eventTag,
    KeyValuePair<string, float> defaultParameter,
    bool autoStopSource = false,
    Transform objToAttach = null)
    {
        return Play(eventTag, new KeyValuePair<string, float>[] { defaultParameter }, autoStopSource, objToAttach);
    }

    /// <summary>
    /// Parameters are applied after Play has already started the instance.
    /// </summary>
    public FmodAudioSource Play(string eventTag,
    KeyValuePair<string, float>[] defaultParameters,
    bool autoStopSource = false,
    Transform objToAttach = null)
    {
        FmodAudioSource source = Play(eventTag, autoStopSource, objToAttach);

        for (int i = 0; i < defaultParameters.Length; i++)
        {
            ChangeParameter(source, defaultParameters[i]);
        }


        return source;
    }

    public void AttachSourceToTransform(FmodAudioSource source, Transform target, Rigidbody rb = null)
    {
        RuntimeManager.AttachInstanceToGameObject(source.EventInstance, target, rb);
    }

    public void Stop(FmodAudioSource source, FMOD.Studio.STOP_MODE stopMode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT)
    {
        source.EventInstance.stop(stopMode);
        // After release the handle must not be used again; the wrapper is also dropped from
        // tracking.
        source.EventInstance.release();
        activeSources.Remove(source);
    }

    public void PlayOneShot(string eventTag, Vector3 pos = default)
    {
        RuntimeManager.PlayOneShot(dataDictionary[eventTag].eventPath, pos);
    }

    public void PlayOneShotAttached(string eventTag, GameObject obj)
    {
        RuntimeManager.PlayOneShotAttached(dataDictionary[eventTag].eventPath, obj);
    }

    public void Pause(FmodAudioSource source, bool paused)
    {
        source.Pause(paused);
    }

    public bool SourceIsPaused(FmodAudioSource source)
    {
        return source.IsPaused();
    }

    public string[] GetParametersNames(string eventTag)
    {
        return dataDictionary[eventTag].parametersName;
    }


    public string[] GetParametersNames(FmodAudioSource source)
    {
        return GetParametersNames(source.EventTag);
    }

    public void ChangeParameter(FmodAudioSource source, KeyValuePair<string, float> parameter)
    {
        source.ChangeParameter(parameter);
    }

    public float GetParameterValue(FmodAudioSource source, string parameterName)
    {
        return source.GetParameterValue(parameterName);
    }

    public void TriggerCue(FmodAudioSource source)
    {
        source.TriggerCue();
    }

    public static void ReleaseAllSources()
    {
        // Backwards for the same reason as LateUpdate: each Stop shrinks the list.
        for (int i = Singleton<FmodManager>.singleInstance.activeSources.Count - 1; i >= 0; i--)
        {
            Singleton<FmodManager>.singleInstance.Stop(Singleton<FmodManager>.singleInstance.activeSources[i]);
        }
    }

    public void ChangeBusVolume(BusType target, float volume)
    {
        // Only Master has a case; Music, Ambiance and SFX reach default and change nothing.
        switch (target)
        {
            case BusType.Master:
                MasterBus.setVolume(volume);
                break;
            default:
                break;
        }
    }

    void InitBusVolume()
    {
    }

    private void OnSceneChangeCalled(string scene)
    {
        ReleaseAllSources();
    }
}
