/*
 * Wraps one FMOD Studio event instance with its data asset. Starting, attaching and stopping go
 * through FmodManager, which tracks sources. Pause, parameter and cue calls go straight to the
 * instance.
 */
using System.Collections.Generic;

public class FmodAudioSource
{
    public FmodAudioSource(FmodEventData eventData, string eventPath, bool autoStopSource = false)
    {
        EventData = eventData;
        EventTag = EventData.eventTag;
        // The instance is created here but not started. FmodManager.Play starts it and adds it to
        // the active list, so a source built directly is neither auto-stopped nor released by
        // ReleaseAllSources.
        EventInstance = Singleton<FmodManager>.singleInstance.CreateInstance(eventPath);
        AutoStopSource = autoStopSource;
    }

    public string EventTag { get; private set; }
    public FMOD.Studio.EventInstance EventInstance { get; private set; }
    public bool AutoStopSource { get; private set; }
    public FmodEventData EventData { get; private set; }

    public void AttachSourceToTransform(UnityEngine.Transform target, UnityEngine.Rigidbody rb = null)
    {
        Singleton<FmodManager>.singleInstance.AttachSourceToTransform(this, target, rb);
    }

    /// <summary>
    /// Goes through the manager so the instance is also released and removed from the active list.
    /// </summary>
    public void Stop(FMOD.Studio.STOP_MODE stopMode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT)
    {
        Singleton<FmodManager>.singleInstance.Stop(this, stopMode);
    }

    public void Pause(bool paused)
    {
        EventInstance.setPaused(paused);
    }

    public bool IsPaused()
    {
        EventInstance.getPaused(out bool paused);
        return paused;
    }

    /// <summary>
    /// Returns the asset's own array, so editing its elements edits the asset.
    /// </summary>
    public string[] GetParametersNames()
    {
        return EventData.parametersName;
    }

    public void ChangeParameter(KeyValuePair<string, float> parameter)
    {
        EventInstance.setParameterByName(parameter.Key, parameter.Value);
    }
    public float GetParameterValue(string parameterName)
    {
        EventInstance.getParameterByName(parameterName, out float value);
        return value;
    }

    public void TriggerCue()
    {
        EventInstance.triggerCue();
    }
}
