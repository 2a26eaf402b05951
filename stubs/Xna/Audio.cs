// Stand-in for the XNA Framework's XACT audio engine (Microsoft's XNA runs on Windows/DirectX only).
// No sound is played and no engine or bank file is read: cues and categories only keep their state.
// As in XACT, a category's new volume takes effect at the engine's next Update, which a game calls
// once a frame.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        readonly List<AudioCategory> categories = new List<AudioCategory>();

        public AudioEngine(string settingsFile) { }

        public AudioCategory GetCategory(string name)
        {
            AudioCategory category = new AudioCategory();
            categories.Add(category);
            return category;
        }

        public void Update()
        {
            foreach (AudioCategory category in categories)
                category.Volume = category.newVolume;
        }
    }

    public class AudioCategory
    {
        internal float Volume = 1;
        internal float newVolume = 1;

        public void SetVolume(float volume) { newVolume = volume; }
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
