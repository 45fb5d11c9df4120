// Stands in for FMOD Studio and its Unity integration (FMOD, FMOD.Studio, FMODUnity), with no audio
// device. In place of sound, every start, one-shot and stop writes one line naming the event path,
// kept in RuntimeManager.Record too; loaded banks and bus volumes are kept for reading.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }

    public class System
    {
        public bool released { get; private set; }
        public RESULT release()
        {
            released = true;
            return RESULT.OK;
        }
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED,
    }

    public class EventInstance
    {
        readonly string path;
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        bool paused, released;

        internal EventInstance(string path) { this.path = path; }

        RESULT Valid() => released ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        public bool isValid() => !released;

        public RESULT start()
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            state = PLAYBACK_STATE.PLAYING;
            FMODUnity.RuntimeManager.Write("start " + path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            state = PLAYBACK_STATE.STOPPED;
            FMODUnity.RuntimeManager.Write("stop " + path);
            return RESULT.OK;
        }

        public RESULT release()
        {
            released = true;
            return RESULT.OK;
        }

        public RESULT setPaused(bool value)
        {
            if (!released) paused = value;
            return Valid();
        }

        public RESULT getPaused(out bool value)
        {
            value = paused;
            return Valid();
        }

        public RESULT setParameterByName(string name, float value)
        {
            if (!released) parameters[name] = value;
            return Valid();
        }

        /// <summary>A parameter never set reads 0.</summary>
        public RESULT getParameterByName(string name, out float value)
        {
            parameters.TryGetValue(name, out value);
            return Valid();
        }

        public bool cueTriggered { get; private set; }
        public RESULT triggerCue()
        {
            if (!released) cueTriggered = true;
            return Valid();
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE value)
        {
            value = state;
            return Valid();
        }
    }

    public class Bus
    {
        public float volume { get; private set; } = 1f;
        public RESULT setVolume(float value)
        {
            volume = value;
            return RESULT.OK;
        }
    }

    public class System : FMOD.System
    {
    }
}

namespace FMODUnity
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Field)]
    public class EventRefAttribute : global::System.Attribute
    {
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.Field)]
    public class BankRefAttribute : global::System.Attribute
    {
    }

    public static class RuntimeManager
    {
        public static readonly List<string> Record = new List<string>();
        public static readonly List<string> LoadedBanks = new List<string>();
        static readonly Dictionary<string, FMOD.Studio.Bus> buses = new Dictionary<string, FMOD.Studio.Bus>();
        public static FMOD.Studio.System StudioSystem { get; private set; } = new FMOD.Studio.System();
        public static FMOD.System CoreSystem { get; private set; } = new FMOD.System();

        internal static void Write(string line)
        {
            Record.Add(line);
            global::System.Console.WriteLine("FMOD " + line);
        }

        internal static void ClearRecord()
        {
            Record.Clear();
            LoadedBanks.Clear();
            buses.Clear();
            StudioSystem = new FMOD.Studio.System();
            CoreSystem = new FMOD.System();
        }

        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            if (!LoadedBanks.Contains(bankName)) LoadedBanks.Add(bankName);
        }

        public static void WaitForAllLoads()
        {
        }

        public static void UnloadBank(string bankName) => LoadedBanks.Remove(bankName);

        public static FMOD.Studio.Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out var bus)) buses[path] = bus = new FMOD.Studio.Bus();
            return bus;
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path) => new FMOD.Studio.EventInstance(path);

        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, Rigidbody rigidbody)
        {
        }

        public static void PlayOneShot(string path, Vector3 position = default) => Write("one-shot " + path);

        public static void PlayOneShotAttached(string path, GameObject gameObject) => Write("one-shot " + path + " on " + gameObject.name);
    }
}
