/*
 * Loads an XACT audio engine, wave bank and sound bank from content files, plays one-shot cues by
 * name, and keeps one music cue whose loudness is set through the "Music" category. Update must
 * run every frame: it fades the music out after Stop, reads D-pad or mouse-wheel volume changes
 * while a level is playing, and then pumps the audio engine. The shared musicVolume field is
 * changed by several methods, and each change is pushed to the category through UpdateVolume.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Bubblezoid
{
    public class Sounds
    {
        // Audio
        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        AudioCategory music;
        Cue musicCue;

        public float musicVolume = 1.0f;
        public float oldVolume = 1.0f;

        bool bTurnDownVolume = false;

        GamePadState gs;

        float lastScrollValue = 0.0f;
        MouseState ms;

        public Sounds()
        {
            // Setup audio
            audioEngine = new AudioEngine(@"content\sounds\sounds.xgs");
            waveBank = new WaveBank(audioEngine, @"content\sounds\WaveBank.xwb");
            soundBank = new SoundBank(audioEngine, @"content\sounds\SoundBank.xsb");

            // Get the "music" category, and control the level of the loop
            music = audioEngine.GetCategory("Music");
        }

        public void PlaySound(string soundName)
        {
            soundBank.PlayCue(soundName);
        }

        public void RandomBubble()
        {
            Random rnd = new Random();
            // Next's upper bound is exclusive, so val is 2 to 5 and the cue played is one of four
            // bubble cues.
            int val = rnd.Next(2, 6);
            PlaySound("bubble0" + val);
        }

        public void PlaySong(string songName)
        {
            if (musicCue != null)
                musicCue.Stop(AudioStopOptions.Immediate);

            // Clearing the fade flag keeps a song started after Stop from being faded out by
            // Update.
            bTurnDownVolume = false;
            musicVolume = 1.0f;
            UpdateVolume();

            musicCue = soundBank.GetCue(songName);
            musicCue.Play();
        }

        public void Stop()
        {
            bTurnDownVolume = true;
        }

        public void Update()
        {
            // Turn the volume down. (Used between pausing and leaving a level for resuming / stop playing)
            if (bTurnDownVolume == true)
            {
                // The fade drops 0.02 per Update call, so from full volume it reaches silence in
                // about 50 frames, and then the cue is stopped.
                if (musicVolume - 0.02f > 0)
                {
                    musicVolume -= 0.02f;
                    UpdateVolume();
                }
                else
                {
                    musicVolume = 0.0f;
                    UpdateVolume();
                    musicCue.Stop(AudioStopOptions.Immediate);
                }
            }

            // Check for volume change while playing
            if (Game1.gameState == Game1.GameState.playing)
            {
                if (Game1.bUsingGamepad == true)
                    CheckXBoxInput();
                else
                    CheckPCInput();
            }

            audioEngine.Update();
        }

        private void CheckXBoxInput()
        {
            gs = GamePad.GetState(PlayerIndex.One);
            if (gs.DPad.Up == ButtonState.Pressed)
            {
                // Holding the D-pad adds 0.01 each frame; at 0.995 the test fails and the volume
                // snaps to exactly 1.0.
                if (musicVolume < 0.99)
                    musicVolume += .01f;
                else
                    musicVolume = 1.0f;
                UpdateVolume();
            }
            else if (gs.DPad.Down == ButtonState.Pressed)
            {
                if (musicVolume > .01f)
                    musicVolume -= .01f;
                else
                    musicVolume = 0.0f;
                UpdateVolume();
            }
        }

        private void CheckPCInput()
        {
            ms = Mouse.GetState();
            // Only the direction of wheel movement since the last call counts, so any scroll moves
            // the volume by a single 0.05 step per frame.
            if (ms.ScrollWheelValue > lastScrollValue)
            {
                if (musicVolume < 0.95)
                    musicVolume += .05f;
                else
                    musicVolume = 1.0f;
                UpdateVolume();
            }
            else if (ms.ScrollWheelValue < lastScrollValue)
            {
                if (musicVolume > .05f)
                    musicVolume -= .05f;
                else
                    musicVolume = 0.0f;
                UpdateVolume();
            }

            // Storing the value makes the next call compare against new movement only.
            lastScrollValue = ms.ScrollWheelValue;
        }

        public void SetMusicVolume(float amount)
        {
            // The level in use before the override is saved in the public oldVolume field.
            oldVolume = musicVolume;
            musicVolume = amount;
            UpdateVolume();
        }

        public void UpdateVolume()
        {
            // The category volume scales every cue in the Music category, not just musicCue.
            music.SetVolume(musicVolume);
        }
    }
}
