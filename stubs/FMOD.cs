// Stand-in for FMOD's Unity integration (FMODUnity, FMOD, FMOD.Studio): not FMOD, and it plays no sound.
// Only the members that src/ calls: it prints each event as it is played, started, stopped or released, and
// keeps whether an instance plays.
using System;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public class EventDescription
    {
        readonly string path;

        internal EventDescription(string path)
        {
            this.path = path;
        }

        public FMOD.RESULT createInstance(out EventInstance instance)
        {
            instance = new EventInstance(path);
            return FMOD.RESULT.OK;
        }
    }

    public class EventInstance
    {
        readonly string path;
        bool playing;

        internal EventInstance(string path)
        {
            this.path = path;
        }

        public FMOD.RESULT start()
        {
            playing = true;
            Console.WriteLine("sound started: " + path);
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT stop(STOP_MODE mode)
        {
            playing = false;
            Console.WriteLine("sound stopped: " + path);
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT release()
        {
            Console.WriteLine("sound released: " + path);
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return FMOD.RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static void PlayOneShot(string path, Vector3 position) => Console.WriteLine("sound: " + path);

        public static FMOD.Studio.EventDescription GetEventDescription(string path) => new FMOD.Studio.EventDescription(path);
    }
}
