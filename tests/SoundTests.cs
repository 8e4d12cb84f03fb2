/*
 * Tests the SoundManager on a bare game with three pooled effect slots, a music source on the
 * manager itself and a separate dialog source. Music plays looped and crossfades; effects take
 * free slots within each clip's cap; looped effects need one stop per play; dialog clips queue or
 * take over; and volumes combine the manager's setting with each clip's own. Helpers find the
 * slots and the dialog source by their GameObject names, and Run advances the world so that fades
 * and clip ends happen.
 */
using System.Linq;
using Alrafen;
using Alrafen.Sound;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundTests : WorldTest
    {
        readonly SoundManager sound;

        public SoundTests()
        {
            // BareGame adds no managers, so the SoundManager made here with three slots is the
            // only one, and the step lets it set up its sources.
            new GameObject("Game").AddComponent<BareGame>();
            sound = Game.AddManager<SoundManager>(3);
            World.Step(Frame);
        }

        static AudioSource[] Slots { get { return Enumerable.Range(0, 3).Select(i => GameObject.Find("AudioSourcePool" + i).GetComponent<AudioSource>()).ToArray(); } }
        /// <summary>
        /// Counts the slots that are playing the wrapper's clip right now.
        /// </summary>
        static int Playing(AudioClipWrapper clip) { return Slots.Count(s => s.isPlaying && s.clip == clip.audio); }
        static AudioSource Dialog { get { return GameObject.Find("AudioSourceDialog").GetComponent<AudioSource>(); } }

        [Fact]
        public void MusicPlaysLoopedCrossfadesAndStops()
        {
            AudioSource music = sound.GetComponent<AudioSource>();
            AudioClipWrapper first = Clip("first", 30, true), second = Clip("second", 30, true);
            sound.PlayMusic(first, false);
            Assert.True(music.isPlaying && music.loop);
            Assert.Same(first.audio, music.clip);

            // Crossfading keeps the old clip while its volume falls, then swaps in the new one and
            // brings it back to full volume by 2.5 s.
            sound.PlayMusic(second, true);
            Run(0.5f);
            Assert.Same(first.audio, music.clip);
            Assert.True(music.volume < 1);
            Run(2f);
            Assert.Same(second.audio, music.clip);
            Assert.Equal(1f, music.volume, 2);

            // A fading stop lets the music run until the fade ends; it is off by 1.5 s.
            sound.StopMusic(true);
            Run(1.5f);
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void EffectsTakeFreeSlotsWithinTheirCapAndFreeThem()
        {
            AudioClipWrapper shot = Clip("shot", 1), other = Clip("other", 5), third = Clip("third", 5), fourth = Clip("fourth", 5);
            sound.PlayFX(shot, false);
            // A second play of a clip already at its cap is not started, so one slot plays it.
            sound.PlayFX(shot, false);
            Assert.Equal(1, Playing(shot));
            // After 1.2 s the 1 s clip has ended, and its slot is emptied as well as stopped.
            Run(1.2f);
            Assert.Equal(0, Playing(shot));
            Assert.All(Slots, s => Assert.Null(s.clip));

            sound.PlayFX(shot, false);
            sound.PlayFX(other, false);
            sound.PlayFX(third, false);
            // The first three clips take all three slots, so the fourth finds none free.
            sound.PlayFX(fourth, false);
            Assert.Equal(0, Playing(fourth));

            sound.StopAllFXClip(other, false);
            Assert.Equal(0, Playing(other));
            sound.StopAllFX();
            Assert.All(Slots, s => Assert.False(s.isPlaying));

            // With sounds off, neither effects nor dialog start.
            sound.EnableSounds(false);
            sound.PlayFX(shot, false);
            sound.PlayDialog(shot, false, false);
            Assert.Equal(0, Playing(shot));
            Assert.False(Dialog.isPlaying);
        }

        [Fact]
        public void LoopedEffectPlaysUntilStoppedAsOftenAsPlayed()
        {
            AudioClipWrapper loop = Clip("loop", 1, true);
            sound.PlayFX(loop, false);
            // A looped clip capped at one still counts each play, so two plays need two stops
            // before it goes silent.
            sound.PlayFX(loop, false);
            Run(2f);
            Assert.Equal(1, Playing(loop));
            sound.StopFX(loop, false);
            Assert.Equal(1, Playing(loop));
            sound.StopFX(loop, false);
            Assert.Equal(0, Playing(loop));

            // With the cap raised to 3, three plays fill the slots, and one fading stop leaves two
            // playing after 1.5 s.
            loop.maxSoundsAtOnce = 3;
            for (int i = 0; i < 3; i++) sound.PlayFX(loop, false);
            sound.StopFX(loop, true);
            Run(1.5f);
            Assert.Equal(2, Playing(loop));
        }

        [Fact]
        public void DialogPlaysInOrderAForcedClipTakesOverAndStopEmptiesTheQueue()
        {
            AudioClipWrapper a = Clip("a", 1), b = Clip("b", 1), forced = Clip("forced", 1);
            sound.PlayDialog(a, false, false);
            // A clip passed with the last argument true waits for the current one, so b follows 1
            // s after a.
            sound.PlayDialog(b, false, true);
            Assert.Same(a.audio, Dialog.clip);
            Run(1.2f);
            Assert.Same(b.audio, Dialog.clip);
            Run(1.2f);
            Assert.False(Dialog.isPlaying);

            sound.PlayDialog(a, false, false);
            sound.PlayDialog(b, false, true);
            // A forced clip replaces the playing one at once.
            sound.PlayDialog(forced, true, false);
            Assert.Same(forced.audio, Dialog.clip);
            // A fading stop also clears the queue, so b never starts and the source ends with no
            // clip.
            sound.StopDialog(true);
            Run(1.5f);
            Assert.False(Dialog.isPlaying);
            Assert.Null(Dialog.clip);

            // Removing the manager also removes its dialog source after a frame.
            Game.RemoveManager<SoundManager>();
            World.Step(Frame);
            Assert.Null(GameObject.Find("AudioSourceDialog"));
        }

        [Fact]
        public void VolumesClampAndFXVolumeReachesEverySlot()
        {
            // Music volume is clamped to the range 0 to 1.
            sound.SetMusicVolume(2f);
            Assert.Equal(1f, sound.GetComponent<AudioSource>().volume);
            sound.SetMusicVolume(-1f);
            Assert.Equal(0f, sound.GetComponent<AudioSource>().volume);
            sound.SetFXVolume(0.25f);
            Assert.All(Slots, s => Assert.Equal(0.25f, s.volume));

            sound.SetMusicVolume(0.5f);
            AudioClipWrapper music = Clip("music", 30, true), shot = Clip("shot", 5);
            music.volume = shot.volume = 0.8f;
            sound.PlayMusic(music, true);
            sound.PlayFX(shot, false);
            Run(1.5f);
            // The clip volume scales the manager's setting: 0.5 × 0.8 = 0.4 for music and 0.25 ×
            // 0.8 = 0.2 for the effect slot.
            Assert.Equal(0.4f, sound.GetComponent<AudioSource>().volume, 3);
            Assert.Equal(0.2f, Slots.Single(s => s.clip == shot.audio).volume, 3);
        }
    }
}
