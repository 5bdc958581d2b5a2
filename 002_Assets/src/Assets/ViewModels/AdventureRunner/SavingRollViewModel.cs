/*
 * Runs one skill check on screen, from setup to outcome. The constructor reads the character's
 * attribute and the difficulty, works out the roll needed, clamps it, writes it back to the event
 * and sets up the dial bindings and a "SPIN" Command. RollDice draws a fair 1–100 roll, stores it
 * in the event and starts the dial spinning fast with a timer. OnTimerFired calls RollComplete,
 * which gives the dial a stopping angle in the winning slice. OnWheelHasStopped compares the roll
 * to the needed value, sets Result and swaps Command to "Continue". Continue then hands control
 * back to the adventure context.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public class SavingRollViewModel
    {

        private readonly float m_yourValue;
        private readonly float m_neededValue;
        private float m_dieRoll;
        private readonly NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent m_savingRollEvent;
        private readonly NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext m_adventureContext;

        public SavingRollViewModel(NortaTec.Adventures.Data.AdventureEvents.SavingRollEvent savingRollEvent, NortaTec.Adventures.Systems.AdventureRunner.Interfaces.IAdventureContext adventureContext)
        {
            // The passed event is shared and changed in place: IsReRoll is cleared here, and
            // NeededValue and RollResults are written to it later.
            savingRollEvent.IsReRoll = false;
            m_savingRollEvent = savingRollEvent;
            m_adventureContext = adventureContext;

            startSound();

		    SavingThrowResultColorStatusFlag = "NONE";

            Difficulty = m_savingRollEvent.Difficulty;
            SavingDifficultyStatusFlag = this.Difficulty;

		    this.m_yourValue = m_adventureContext.Character.GetAttributeValueOrZero(m_savingRollEvent.Attribute);
            var difficultyToCheck = AdventureObject.DifficultyValues[Difficulty];
		    // Needed roll equals the difficulty's table value minus the attribute. For difficulty
		    // 60 and attribute 20 it is 40, so rolls of 40–100 pass.
		    this.m_neededValue = difficultyToCheck - m_yourValue;

            // The clamp to 5–95 keeps both outcomes possible. With needed 5, rolls 5–100 pass;
            // with needed 95, only 95–100 pass.
            if (this.m_neededValue < 5f) { this.m_neededValue = 5f; }
            if (this.m_neededValue > 95f) { this.m_neededValue = 95f; }

            m_savingRollEvent.NeededValue = (int)this.m_neededValue;

            var attributeName = AdventureObject.AttributeDefinitions[m_savingRollEvent.Attribute].Name;

            Attribute = attributeName;
            Title = string.Format("Skill Check");
            SkillCheckDialTimerActive = false;

            UpdateFieldsForSkillCheckStart();
            UpdateSkillCheckDialSettings(CombatWheelSpinner.SLOW_SPEED, 0.0f, false);

            Command = new SimpleBind.EventBinding.Command("SPIN", () => RollDice());
        }

        private void startSound() {
            SoundSignals.PlaySoundEffect.Dispatch("Music_End");
            SoundSignals.PlaySoundEffect.Dispatch("Music_Start");
            SoundSignals.PlaySoundEffect.Dispatch(m_adventureContext.CurrentRoom.SoundKey);
            SoundSignals.PlaySoundEffect.Dispatch("Music_Switch_Base_SkillCheck");
        }

        private void SetSkillChecktDialTimer(float delay) {
            if (this.SkillCheckDialTimerActive == false) {
                this.SkillCheckDialTimerDelay = delay;
                this.SkillCheckDialTimerActive = true;
            }
        }

        void UpdateFieldsForSkillCheckStart() {
            SkillCheckSkills = new float[2];
            // The player's slice is 100 minus the unclamped needed value, so with 60 and 40 the
            // two slices sum to 100. Once the needed value is clamped, they may not.
            SkillCheckSkills[0] = m_yourValue + 100 - AdventureObject.DifficultyValues[Difficulty];
            SkillCheckSkills[1] = m_neededValue;
        }

        /// <summary>
        /// The dial splits 360 degrees into the player's slice first and then the opponent's, each
        /// clamped to 5–95. The die roll, clamped to 0.25–0.7, sets how far into the winning slice
        /// the needle lands, which keeps it off the edges. With 60/40 and a won roll of 30, the
        /// angle is 0.3*60/100*360 = 64.8. With a lost roll of 80, it is (60+0.7*40)/100*360 =
        /// 316.8.
        /// </summary>
        private float CalculateSkillCheckDialStoppingPoint(bool PlayerWon) {
            float playersChance = m_yourValue + 100 - AdventureObject.DifficultyValues[Difficulty];
            if (playersChance < 5f) { playersChance = 5f; }
            if (playersChance > 95f) { playersChance = 95f; }

            float opponentsChance = AdventureObject.DifficultyValues[Difficulty] - m_yourValue;
            if (opponentsChance < 5f) { opponentsChance = 5f; }
            if (opponentsChance > 95f) { opponentsChance = 95f; }

            float total = playersChance + opponentsChance;
            
            float offset = m_dieRoll / 100;
            offset = offset < 0.25f ? 0.25f : offset;
            offset = offset > 0.7f ? 0.7f : offset;

            float top = PlayerWon ? offset * playersChance : playersChance + offset * opponentsChance;
            return top / total * 360;
        }

        void UpdateSkillCheckDialSettings(float speed, float target, bool stop) {
            SkillCheckDialSpeed = speed;
            SkillCheckDialTargetAngle = target;
            SkillCheckDialStopOnOrNearTarget = stop;
        }

        public void OnTimerFired() {
            SkillCheckDialTimerActive = false;
            RollComplete();
        }

        public void OnWheelHasStopped() {

            var scaleAnim = GameObject.Find("ResultText").GetComponent<ScaleAnim>();
            if (scaleAnim != null) { scaleAnim.enabled = true; }
            
            // This uses the same comparison as RollComplete, so the slice the dial lands in agrees
            // with the result text.
            if (m_savingRollEvent.RollResults.TotalCount >= m_neededValue) {
                //Success
                SoundSignals.PlaySoundEffect.Dispatch("Skill_Check_Passed");
                Result = "Success!";
                SavingThrowResultColorStatusFlag = "SUCCESS";
            }
            else {
                //Failure
                SoundSignals.PlaySoundEffect.Dispatch("Skill_Check_Failed");
                Result = "Failed";
                SavingThrowResultColorStatusFlag = "FAILURE";
            }

            Command = new SimpleBind.EventBinding.Command("Continue", () => Continue());
        }

        public void RollComplete() {
            SoundSignals.PlaySoundEffect.Dispatch("Spinner_End");

            // Until RollDice has stored results, no stop target is set, and the dial keeps
            // spinning.
            if (this.m_savingRollEvent != null && this.m_savingRollEvent.RollResults != null) {
                UpdateSkillCheckDialSettings(CombatWheelSpinner.FAST_SPEED, CalculateSkillCheckDialStoppingPoint(m_savingRollEvent.RollResults.TotalCount >= m_neededValue), true);
		    }
        }

        //this is the method that is going to roll the 100 sided die...
        public void RollDice() {
            SoundSignals.PlaySoundEffect.Dispatch("Spinner_Start");
            // The timer starts only if it is not already active. Clearing Command stops a second
            // tap from rolling again.
            SetSkillChecktDialTimer(CombatWheelSpinner.SPIN_DELAY);
            Command = null;
		    byte numSides = 100;
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            byte[] randomNumber = new byte[1];
            do
            {
                //Store some random bytes
                rng.GetBytes(randomNumber);
            }
            //Check whether are fair to used
            while (!SavingRollViewModel.IsFairRoll(randomNumber[0], numSides));
            rng.Dispose();
            //Turn the random number into a value from 1 to 100 by taking the remainder when dividing by 100
            byte value = (byte)(randomNumber[0] % numSides + 1);

            this.m_dieRoll = value;

            NortaTec.Adventures.Data.AdventureModels.RollResults rollResults = new NortaTec.Adventures.Data.AdventureModels.RollResults();
            rollResults.TotalCount = value;
            
            this.m_savingRollEvent.RollResults = rollResults;

            // Target 0 with stop false means a free fast spin until RollComplete supplies the real
            // target.
            UpdateSkillCheckDialSettings(CombatWheelSpinner.FAST_SPEED, 0, false);
        }

        //This function checks that the roll is inside the interval roll < (255/numSides)*numSides, trimming off the outliers so the remainder is not skewed.
        private static bool IsFairRoll(byte roll, byte numSides)
        {
            
            // Rejection sampling: 255/100 gives 2 full sets, so bytes 0–199 are accepted and
            // 200–255 are redrawn. Each remainder 0–99 then occurs exactly twice, making 1–100
            // uniform.
            int fullSetsOfValues = SavingRollViewModel.Maxvalbyte / numSides;

            return roll < numSides * fullSetsOfValues;

        }

        #region public bindings
		public string Title { get; set; }
		public string Result { get; set; }
        public string Difficulty { get; set; }
        public string Attribute { get; set; }

		public float[] SkillCheckSkills { get; private set; }

		public SimpleBind.EventBinding.Command Command { get; private set; }

		public float SkillCheckDialSpeed { get; private set; }
		public float SkillCheckDialTargetAngle { get; private set; }
		public bool SkillCheckDialStopOnOrNearTarget { get; private set; }

		public bool SkillCheckDialTimerActive { get; private set; }
		public float SkillCheckDialTimerDelay { get; private set; }

		public string SavingThrowResultColorStatusFlag { get; private set; }
		public string SavingDifficultyStatusFlag { get; private set; }

		#endregion
		//make this the max vallue of unsigned byte type (255)
		private const int Maxvalbyte = 255;

        /// <summary>
        /// Music switches back to the adventure's sound state before the context moves past this
        /// event.
        /// </summary>
        private void Continue()
        {
            SoundSignals.PlayMusic.Dispatch(m_adventureContext.Adventure.SoundStateKey);
            m_adventureContext.ProcessCurrentEvent();
        }

    }
}
