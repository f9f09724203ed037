// Stand-ins for Unity's Animation and AudioSource: no clips are shipped, so a started animation or
// sound is a silent, empty clip that plays through the frame it was started in.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear
    }

    public class Animation : Behaviour
    {
        private int playedFrame = -1;

        public bool isPlaying
        {
            get { return playedFrame == Time.frameCount; }
        }

        public bool Play(string animation)
        {
            playedFrame = Time.frameCount;
            return true;
        }

        public void Stop()
        {
            playedFrame = -1;
        }
    }

    public class AudioSource : Behaviour
    {
        private int playedFrame = -1;

        public float volume = 1f;
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying
        {
            get { return playedFrame == Time.frameCount; }
        }

        public void Play()
        {
            playedFrame = Time.frameCount;
        }
    }
}
