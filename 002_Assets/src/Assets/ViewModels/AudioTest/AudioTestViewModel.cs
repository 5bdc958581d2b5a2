/*
 * Holds a fixed list of named test commands. Each command dispatches one sound effect or one music
 * request through SoundSignals. PlaySound plays a room sound chosen by name. The list is built
 * once, in the constructor.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureSignals;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.AudioTest
{
    public class AudioTestViewModel
    {
        public AudioTestViewModel()
        {
            BuildStates();
        }

        /// <summary>
        /// The constructor fills this list. The public setter lets callers replace it afterwards.
        /// </summary>
        public List<Command> States { get; set; }

        public void PlaySound(string name)
        {
            // The name gets a fixed prefix, so PlaySound("Cave") dispatches "Play_Room_Cave".
            SoundSignals.PlaySoundEffect.Dispatch("Play_Room_" + name);
        }

        private void BuildStates()
        {
            // Entries mix PlaySoundEffect and PlayMusic dispatches. The leading string does not
            // always equal the dispatched key: "MainMenu" sends "Main_Menu", and "DeathMusic"
            // sends "death".
            States = new List<Command>
            {
                new Command("Death", () => {
                    SoundSignals.PlaySoundEffect.Dispatch("Death");
                }),
                new Command("MainMenu", () => {
                    SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
                }),
                new Command("Combat", () => {
                    SoundSignals.PlayMusic.Dispatch("combat");
                }),
                new Command("DeathMusic", () => {
                    SoundSignals.PlayMusic.Dispatch("death");
                }),
                new Command("Defeat", () => {
                    SoundSignals.PlayMusic.Dispatch("defeat");
                }),
                new Command("Goblins", () => {
                    SoundSignals.PlayMusic.Dispatch("goblins");
                }),
                new Command("Mushrooms", () => {
                    SoundSignals.PlayMusic.Dispatch("mushrooms");
                }),
                new Command("Play_dice_2_auto_roll", () => {
                    SoundSignals.PlaySoundEffect.Dispatch("Play_dice_2_auto_roll");
                })
            };
        }
    }
}
