/*
 * Static signals that carry string names for music, sound effects, sound triggers, initialization
 * and sound registration, plus a list of bank names for LoadSoundBanks. PauseMusic and ResumeMusic
 * carry nothing.
 */
using System.Collections.Generic;
using NortaTec.Core.Signals;

namespace NortaTec.Adventures.Data.AdventureSignals
{
    public static class SoundSignals
    {
        public static Signal<string> PlayMusic = new Signal<string>();
        public static Signal PauseMusic = new Signal();
        public static Signal ResumeMusic = new Signal();

        public static Signal<string> PlaySoundEffect = new Signal<string>();
        public static Signal<string> PlaySoundTrigger = new Signal<string>();

        public static Signal<List<string>> LoadSoundBanks = new Signal<List<string>>();

        public static Signal<string> Initialize = new Signal<string>();

        public static Signal<string> RegisterSound = new Signal<string>();
    }
}
