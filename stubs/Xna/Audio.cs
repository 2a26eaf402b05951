// Stand-in for the XNA Framework's XACT audio engine (Microsoft's XNA runs on Windows/DirectX only).
// No sound is played and no engine or bank file is read: cues and categories only keep their state.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }

        public AudioCategory GetCategory(string name) { return new AudioCategory(); }
    }

    public class AudioCategory
    {
        internal float Volume = 1;

        public void SetVolume(float volume) { Volume = volume; }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public Cue GetCue(string name) { return new Cue(name); }

        public void PlayCue(string name) { GetCue(name).Play(); }
    }

    public class Cue
    {
        public string Name { get; private set; }
        public bool IsPlaying { get; private set; }

        internal Cue(string name) { Name = name; }

        public void Play() { IsPlaying = true; }
        public void Stop(AudioStopOptions options) { IsPlaying = false; }
    }
}
