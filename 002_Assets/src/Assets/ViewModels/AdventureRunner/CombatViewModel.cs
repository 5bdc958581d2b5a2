/*
 * Drives the display of a one-on-one combat. It reads the first monster and first player from a
 * CombatContext, publishes their names, images, health and skills as bindable properties, and
 * turns the context's state changes into dial spins, result text and sound signals. Combat rules
 * stay in ICombatSystem: this class rolls percentile dice for both sides, stores the results on
 * the current round and calls ProcessCombat, then reacts to whatever state reaches it through the
 * CombatUpdated signal. Pacing uses a single pending timer: SetCombatDialTimer records an intent
 * and a delay, outside code calls OnTimerFired, and the public fade and wheel callbacks schedule
 * each next step. The signal listener is added in the constructor and removed only in
 * CompleteCombat.
 */
using System;
using Assets.Signals;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using SimpleBind.EventBinding;
using UnityEngine;
using Random = System.Random;
using SoundSignals = NortaTec.Adventures.Data.AdventureSignals.SoundSignals;

namespace Assets.ViewModels.AdventureRunner
{
    /// <summary>
    /// Combat Engine View Model
    /// </summary>
    public class CombatViewModel
    {
        #region Instance Variables

        /// <summary>
        /// Text shown in OverallResult for each round outcome; the end-of-combat path reuses the
        /// same three values.
        /// </summary>
        private const string ROUNDLOST = "FAILED";
        private const string ROUNDWON = "SUCCESS!";
        private const string ROUNDTIED = "TIED";
        /// <summary>
        /// Values for CombatResultColorStatusFlag; UpdateCombatResultsForEndOfRound compares
        /// against the LOST and WON values to decide which damage number to dispatch.
        /// </summary>
        private const string COMBATRESULTFLAGTIED = "TIED";
        private const string COMBATRESULTFLAGLOST = "LOST";
        private const string COMBATRESULTFLAGWON = "WON";
        /// <summary>
        /// Sound effect names dispatched when the dial starts spinning (ContinueNextRound) and when
        /// it stops (OnWheelHasStopped).
        /// </summary>
        private const string COMBAT_WHEEL_START = "Spinner_Start";
        private const string COMBAT_WHEEL_END = "Spinner_End";
        
        /// <summary>
        /// Keys for what OnTimerFired does when the pending timer fires; DISABLED (-1) matches no
        /// case there, so a fire with nothing pending does nothing. The numbers carry no order.
        /// </summary>
        private const int TIMER_INTENT_DISABLED = -1;
        private const int TIMER_INTENT_GOTO_NEXT_ROUND = 0;
        private const int TIMER_INTENT_ENABLE_FIGHT = 2;
        private const int TIMER_INTENT_SHOW_WINNER_TEXT = 1;
        private const int TIMER_INTENT_SHOW_HITSTRING_TEXT = 3;
        private const int TIMER_INTENT_SHOW_TEXT_FADEOUT = 4;

        /// <summary>
        /// Only one intent can be pending at a time; SetCombatDialTimer will not replace it while
        /// CombatDialTimerActive is true.
        /// </summary>
        private int TimerIntent = TIMER_INTENT_DISABLED;
        bool isSecondRoll { get; set; }
        /// <summary>
        /// Set in CompletedHandler so that the next OnWheelHasStopped shows end-of-combat results
        /// instead of end-of-round results.
        /// </summary>
        bool isEndOfCombat { get; set; }

        private CombatContext m_combatContext;
        private ICombatSystem m_combatSystem;
        /// <summary>
        /// Damage numbers as strings, held from the result switch until the LOST or WON branch
        /// parses and dispatches them, then cleared; UpateAllFieldsForNewRound clears both as well.
        /// </summary>
        private string m_playerDamagePopcorn;
        private string m_monsterDamagePopcorn;
        /// <summary>
        /// Hit lines split from the HITSTRINGS tags at combat start; one is picked at random for
        /// each won or lost round.
        /// </summary>
        private string[] m_playerHitStrings;
        private string[] m_monsterHitStrings;
        /// <summary>
        /// Hit line chosen for the current result; it stays off screen until OnShowHitStringText
        /// copies it into HitString.
        /// </summary>
        public string m_hitString { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to a shared broadcast signal; the listener is removed in CompleteCombat, and
        /// is held weakly, so a combat abandoned before then can still be released.
        /// </summary>
        public CombatViewModel(CombatContext combatContext, ICombatSystem combatSystem)
        {
            // Register a listener for the combat updated signal
            CombatSignals.CombatUpdated.AddWeakListener(CombatUpdatedHandler);

            m_combatContext = combatContext;
            m_combatSystem = combatSystem;
            isSecondRoll = false;
            isEndOfCombat = false;

            // Make sure the initial combat state is actually set to initialize round, otherwise something is wrong.
            if (m_combatContext.CurrentState != CombatState.InitializeRound)
            {
                // Only logs; construction continues with whatever state the context is in.
                Debug.LogError("Combat should start in InitializeRound but started in: " + m_combatContext.CurrentState);
            }
            CombatDialTimerActive = false;
            ShowAttackCommandButton = true;
            // Must run before InitializeRoundHandler: for any round after the first, that handler
            // computes the dial target from CombatSkills, which this call fills.
            UpdateFieldsForCombatStart();
            InitializeRoundHandler();
        }

        #endregion

        #region Properties
        public string EnemyImage { get; private set; }
        public string EnemyHealth { get; private set; }
        /// <summary>
        /// The maximum is set once at combat start; later rounds update only the current value.
        /// </summary>
        public float EnemyHealthBar { get; private set; }
        public float EnemyHealthBarMax { get; private set; }
        public string EnemyWeapon { get; private set; }
        public string EnemyName { get; private set; }

        public string PlayerImage { get; private set; }
        public string PlayerHealth { get; private set; }
        public float PlayerHealthBar { get; private set; }
        public float PlayerHealthBarMax { get; private set; }
        public string PlayerWeapon { get; private set; }
        public string PlayerName { get; private set; }

        /// <summary>
        /// Index 0 holds the player's ATHL and index 1 the enemy's SKILL;
        /// CalculateCombatDialStoppingPoint divides the dial between them.
        /// </summary>
        public float[] CombatSkills { get; private set; }

        public string OverallResult { get; private set; }
        public string HitString { get; private set; }

        public string CombatResultColorStatusFlag { get; private set; } // WON LOST TIED

        /// <summary>
        /// Set to -1.5f by OnShowWinnerTextFinishedFading and OnShowHitStringText and back to 0.75f
        /// by UpateAllFieldsForNewRound; nothing in this class reads them back.
        /// </summary>
        public float CombatResultsFadeDuration { get; private set; }
        public float HitStringFadeDuration { get; private set; }

        /// <summary>
        /// Set together by UpdateCombatDialSettings; every call here that passes stop false also
        /// passes a target angle of 0.
        /// </summary>
        public float CombatDialSpeed { get; private set; }
        public float CombatDialTargetAngle { get; private set; }
        public bool CombatDialStopOnOrNearTarget { get; private set; }

        /// <summary>
        /// Pending-timer request exposed to the view; OnTimerFired clears the flag before acting on
        /// TimerIntent.
        /// </summary>
        public bool CombatDialTimerActive { get; private set; }
        public float CombatDialTimerDelay { get; private set; }

        /// <summary>
        /// Replaced by phase: FIGHT! at round start, null while rolling, CONTINUE... at the end, so
        /// bindings must re-read it.
        /// </summary>
        public Command RollAttackCommand { get; private set; }
        public bool ShowAttackCommandButton { get; private set; }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handler for the CombatUpdated event.  Called whenever the CombatContext changes and we need to react to it.
        /// </summary>
        /// <param name="context">The context that changed</param>
        private void CombatUpdatedHandler(CombatContext context)
        {
            // We have gotten notification for a context that does not match our context
            // when this happens we want to ignore the signal. This should only happen 
            // when multiple combat sessions are occurring, signals are broadcast and we use the context to determine
            // which combats should ignore the signal.
            if (context != m_combatContext)
            {
                Debug.LogError("Recieved wrong combat context");
                return;
            }

            // The state matters to determine how to manipulate the UI
            switch (m_combatContext.CurrentState)
            {
                // Any state not listed below leaves the UI unchanged.
                case CombatState.InitializeRound:
                    InitializeRoundHandler();
                    break;
                // Both dice are rolled in this one step, which is why the RollForPlayerAttack
                // handler has nothing to do.
                case CombatState.RollForEnemyAttack:
                    EnemyAttackHandlerDuelingDice();
                    break;
                case CombatState.RollForPlayerAttack:
                    PlayerAttackHandlerDueling();
                    break;
                // Complete only asks the combat system to advance again; Completed sets up the
                // final dial spin.
                case CombatState.Complete:
                    CompleteRoundHandler();
                    break;
                case CombatState.Completed:
                    CompletedHandler();
                    break;
            }
        }

        /// <summary>
        /// Sets up the dial and the FIGHT! button for a new round. Round 0 spins slowly with no
        /// target and refreshes the health text; later rounds spin fast and stop at an angle
        /// derived from the current round's rolls and result.
        /// </summary>
        private void InitializeRoundHandler()
        {
            // First Round
            if (m_combatContext.CurrentRoundId == 0)
            {
                UpdateCombatDialSettings(CombatWheelSpinner.SLOW_SPEED, 0f, false);
                UpdateFieldsForEndOfRound();
            }

            // NOT First Round.  Calculate where Combat Dial Starts!
            else
            {
                UpdateCombatDialSettings(CombatWheelSpinner.FAST_SPEED, CalculateCombatDialStoppingPoint(), true);
            }

            // A fresh command each round; pressing it runs ContinueNextRound.
            RollAttackCommand = new Command("FIGHT!", ContinueNextRound);
        }
        
        /// <summary>
        /// Starts the fast spin and defers the combat step until the SPIN_DELAY timer fires, and
        /// hides the button so the round cannot be started twice.
        /// </summary>
        private void ContinueNextRound()
        {
            UpdateCombatDialSettings(CombatWheelSpinner.FAST_SPEED, 0f, false);
            SetCombatDialTimer(CombatWheelSpinner.SPIN_DELAY, TIMER_INTENT_GOTO_NEXT_ROUND);
            SoundSignals.PlaySoundEffect.Dispatch(COMBAT_WHEEL_START);
            ShowAttackCommandButton = false;
        }
        
        /// <summary>
        /// Called from outside once the requested delay has elapsed. The active flag and the intent
        /// are cleared before dispatching so the handler it runs can schedule the next timer;
        /// otherwise SetCombatDialTimer would ignore that request.
        /// </summary>
        public void OnTimerFired()
        {
            CombatDialTimerActive = false;
            
            int firedIntent = TimerIntent;
            TimerIntent = TIMER_INTENT_DISABLED;

            switch (firedIntent)
            {
                case TIMER_INTENT_GOTO_NEXT_ROUND:
                    GoToNextRound();
                    break;
                case TIMER_INTENT_SHOW_WINNER_TEXT:
                    OnShowWinnerTextFinishedFading();
                    break;
                case TIMER_INTENT_SHOW_HITSTRING_TEXT:
                    OnShowHitStringText();
                    break;
                case TIMER_INTENT_SHOW_TEXT_FADEOUT:
                    OnHidingWinnerText();
                    break;
                case TIMER_INTENT_ENABLE_FIGHT:
                    OnWheelHasFinishedPause();
                    break;
            }
        }
        
        /// <summary>
        /// Reached from the FIGHT! button through the GOTO_NEXT_ROUND timer; the combat system is
        /// handed the context, and any new state comes back through CombatUpdatedHandler.
        /// </summary>
        private void GoToNextRound()
        {
            isSecondRoll = true;
            m_combatSystem.ProcessCombat(m_combatContext);
        }

        /// <summary>
        /// Last step of the result-text chain: resets the fade durations and pending damage strings
        /// for the next round.
        /// </summary>
        private void OnHidingWinnerText()
        {
            UpateAllFieldsForNewRound();
        }
        
        /// <summary>
        /// Waits 0.5 and then fires the TEXT_FADEOUT intent, which leads to OnHidingWinnerText.
        /// </summary>
        public void OnHidingWinnerTextPause()
        {
            SetCombatDialTimer(0.5f, TIMER_INTENT_SHOW_TEXT_FADEOUT);
        }

        /// <summary>
        /// Publishes the chosen hit line only now, so it appears after the result text.
        /// </summary>
        private void OnShowHitStringText()
        {
            HitString = m_hitString;
            HitStringFadeDuration = -1.5f;
        }
        
        private void OnShowWinnerTextFinishedFading()
        {
            CombatResultsFadeDuration = -1.5f;
        }

        /// <summary>
        /// Called from outside when the dial stops; picks end-of-combat or end-of-round result
        /// text, then schedules the SHOW_WINNER_TEXT intent.
        /// </summary>
        public void OnWheelHasStopped()
        {
            SoundSignals.PlaySoundEffect.Dispatch(COMBAT_WHEEL_END);

            if (isEndOfCombat)
            {
                UpdateCombatResultsForEndOfCombat();
            }

            // End Of Round
            else
            {
                UpdateCombatResultsForEndOfRound();
            }

            SetCombatDialTimer(CombatWheelSpinner.WINNER_TEXT_DELAY, TIMER_INTENT_SHOW_WINNER_TEXT);
        }
        
        /// <summary>
        /// Reached from the ENABLE_FIGHT timer or called directly; shows the button again and
        /// returns the dial to a slow spin with no target.
        /// </summary>
        public void OnWheelHasFinishedPause()
        {
            ShowAttackCommandButton = true;
            UpdateCombatDialSettings(CombatWheelSpinner.SLOW_SPEED, 0f, false);
        }

        /// <summary>
        /// Chain of public callbacks: this schedules the hit line after 0.5, OnHitStringTextFadedIn
        /// refreshes health and schedules the fade-out, and OnCombatResultTextFadeOut schedules the
        /// return of the button.
        /// </summary>
        public void OnCombatResultTextFinishedFadeIn()
        {
            SetCombatDialTimer(0.5f, TIMER_INTENT_SHOW_HITSTRING_TEXT);
        }

        public void OnHitStringTextFadedIn()
        {
            // Health text changes only here, after the hit line has appeared, not when the damage
            // is computed.
            UpdateFieldsForEndOfRound();
            OnHidingWinnerTextPause();
        }

        public void OnCombatResultTextFadeOut()
        {
            SetCombatDialTimer(CombatWheelSpinner.WHEEL_PAUSE_DELAY, TIMER_INTENT_ENABLE_FIGHT);
        }
        
        /// <summary>
        /// Drops the request silently if another timer is still pending, keeping the earlier intent
        /// and delay. Example: calling OnCombatResultTextFinishedFadeIn while the SHOW_WINNER_TEXT
        /// timer is pending loses the 0.5 hit-line timer.
        /// </summary>
        private void SetCombatDialTimer(float delay, int timerIntent)
        {
            // Don't allow if we are currently displaying results
            if (CombatDialTimerActive)
            {
                return;
            }

            TimerIntent = timerIntent;
            CombatDialTimerDelay = delay;
            CombatDialTimerActive = true;
        }

        #endregion
        
        #region Helper Methods

        /// <summary>
        /// Caches display fields once per combat from Monsters[0] and Players[0]; any other
        /// monsters or players in the context are not shown.
        /// </summary>
        private void UpdateFieldsForCombatStart()
        {
            Monster enemy = m_combatContext.Monsters[0];
            EnemyImage = enemy.ImagePath;
            // The enemy bar maximum comes from HP at start, and EnemyHealthBar starts full.
            EnemyHealthBarMax = enemy.GetAttributeValueOrZero("HP");
            EnemyHealthBar = EnemyHealthBarMax;
            EnemyHealth = string.Format("{0}", EnemyHealthBar);
            EnemyWeapon = enemy.Tags["WEAPON"];
            EnemyName = enemy.Name;

            // Hit lines are separated by ';' in the tag.
            string hitstrings = enemy.Tags["HITSTRINGS"];
            m_monsterHitStrings = hitstrings.Split(';');

            Character player = m_combatContext.Players[0];
            PlayerImage = player.ImagePath;
            // The player's bar maximum is whatever HEALTH is at combat start, so a player who
            // starts wounded still shows a full bar.
            PlayerHealthBar = player.GetAttributeValueOrZero("HEALTH");
            PlayerHealthBarMax = PlayerHealthBar;
            PlayerHealth = string.Format("{0}", PlayerHealthBar);
            PlayerWeapon = player.Type.FullDescription;
            PlayerName = player.Name;

            string playerHitStrings = player.Type.Tags["HITSTRINGS"];
            m_playerHitStrings = playerHitStrings.Split(';');
            if(m_playerHitStrings.Length < 1)
            {
                Debug.LogError("CombatEngineViewModel.UpdateFieldsForCombatStart(): m_playerHitStrings length was less than 1.");
            }

            // Only player lines get {{enemyName}} replaced, e.g. "Hit {{enemyName}}" against an
            // enemy named Orc becomes "Hit Orc"; monster lines are used unchanged.
            for (int i = 0; i < m_playerHitStrings.Length;i++)
            {
                m_playerHitStrings[i] = m_playerHitStrings[i].Replace("{{enemyName}}", enemy.Name);
            }

            CombatSkills = new float[2];
            CombatSkills[0] = player.GetAttributeValueOrZero("ATHL");
            CombatSkills[1] = enemy.GetAttributeValueOrZero("SKILL");
        }

        /// <summary>
        /// Maps the round's result to text, colour flag and hit line, then dispatches a floating
        /// damage number for whichever side took damage.
        /// </summary>
        private void UpdateCombatResultsForEndOfRound()
        {
            RoundContext currentRoundContext = m_combatContext.CurrentRound;

            switch (currentRoundContext.Result)
            {
                case RoundResult.Tied:
                    OverallResult = ROUNDTIED;
                    CombatResultColorStatusFlag = COMBATRESULTFLAGTIED;
                    m_hitString = string.Empty;
                    break;

                case RoundResult.PlayerLost:

                    DamageAssignment damageApplied = currentRoundContext.PlayerAssignedDamage;
                    // The player is shown only the Physical part of PlayerAssignedDamage; with no
                    // assignment the string stays empty.
                    string playerDamage = damageApplied == null ? string.Empty : damageApplied.GetDamageOfType(DamageTypes.Physical).ToString();

                    OverallResult = ROUNDLOST;
                    m_hitString = GetEnemyHitString();
                    CombatResultColorStatusFlag = COMBATRESULTFLAGLOST;
                    m_playerDamagePopcorn = playerDamage;
                    break;
                
                case RoundResult.MonsterLost:

                    // Monster damage is the round's Physical total from GetTotalDamageOfType.
                    int sum = currentRoundContext.GetTotalDamageOfType(DamageTypes.Physical);
                    
                    OverallResult = ROUNDWON;
                    m_hitString = GetPlayerHitString();
                    CombatResultColorStatusFlag = COMBATRESULTFLAGWON;
                    m_monsterDamagePopcorn = sum.ToString();
                    break;
            }

            // Checked after the switch: if Result matched none of the cases, the flag still holds
            // the previous round's value while its damage string is already cleared, so it parses
            // as 0.
            if (CombatResultColorStatusFlag == COMBATRESULTFLAGLOST)
            {
                SoundSignals.PlaySoundEffect.Dispatch("Character_Damaged");
                float valueParse = 0;
                // An empty string, as when there was no damage assignment, fails to parse, logs an
                // error and dispatches 0.
                if (!float.TryParse(m_playerDamagePopcorn, out valueParse))
                {
                    Debug.LogError("Attempted to convert combat player damage failed.");
                }
                // Negated for display: damage "7" is sent as -7.
                ViewSignals.FloatValueText.Dispatch("PlayerTookDamage", valueParse * -1.0f);
                // Cleared so the same number is not dispatched again.
                m_playerDamagePopcorn = string.Empty;
            }
            else if (CombatResultColorStatusFlag == COMBATRESULTFLAGWON)
            {
                float valueParse = 0;
                if (!float.TryParse(m_monsterDamagePopcorn, out valueParse))
                {
                    Debug.LogError("Attempted to convert monster damage failed.");
                }
                ViewSignals.FloatValueText.Dispatch("MonsterTookDamage", valueParse * -1.0f);
                m_monsterDamagePopcorn = string.Empty;
            }
        }

        /// <summary>
        /// Picks uniformly among the monster lines, creating a new Random on each call.
        /// </summary>
        private string GetEnemyHitString()
        {
            if(m_monsterHitStrings == null)
            {
                Debug.LogError("CombatVieModel::GetEnemyHitString(): Array is null.");
                return string.Empty;
            }

            Random random = new Random();
            int index = random.Next(m_monsterHitStrings.Length);
            return m_monsterHitStrings[index];
        }

        private string GetPlayerHitString()
        {
            if (m_playerHitStrings == null)
            {
                Debug.LogError("CombatVieModel::GetPlayerHitString(): Array is null.");
                return string.Empty;
            }

            Random random = new Random();
            int index = random.Next(m_playerHitStrings.Length);
            return m_playerHitStrings[index];
        }

        /// <summary>
        /// Refreshes only current health values; the bar maxima set at combat start stay fixed.
        /// </summary>
        private void UpdateFieldsForEndOfRound()
        {
            Monster enemy = m_combatContext.Monsters[0];
            EnemyHealthBar = enemy.GetAttributeValueOrZero("HP");
            EnemyHealth = string.Format("{0}", EnemyHealthBar);

            Character player = m_combatContext.Players[0];
            PlayerHealthBar = player.GetAttributeValueOrZero("HEALTH");
            PlayerHealth = string.Format("{0}", PlayerHealthBar);
        }

        /// <summary>
        /// Angle in degrees where the dial should stop. The circle is split in proportion to ATHL
        /// and SKILL: the first ATHL/(ATHL+SKILL) of 360 for the player, the rest for the monster.
        /// A win or tie lands inside the player's part, a loss inside the monster's part, at a
        /// fraction of that part equal to the smaller roll over the larger, capped at 0.7.
        /// </summary>
        private float CalculateCombatDialStoppingPoint()
        {
            bool playerWon = m_combatContext.CurrentRound.Result != RoundResult.PlayerLost;

            float playerAthletics = CombatSkills[0];
            float monsterSkill = CombatSkills[1];
            float totalSkillCount = playerAthletics + monsterSkill;
            float enemyRoll = m_combatContext.CurrentRound.EnemyAttack;
            float playerRoll = m_combatContext.CurrentRound.PlayerAttack;

            // Smaller roll over larger, so the ratio is at most 1; equal rolls give 1, which the
            // cap turns into 0.7.
            float ratio = enemyRoll > playerRoll ? playerRoll / enemyRoll : enemyRoll / playerRoll;
            ratio = ratio > 0.7f ? 0.7f : ratio;

            // Example: ATHL 30, SKILL 20, rolls 40 and 80 give ratio 0.5; a win gives 15, so
            // 15/50*360 = 108 degrees; a loss gives 30 + 10 = 40, so 288 degrees.
            float rolledSkill = playerWon ? ratio * playerAthletics :  playerAthletics + ratio * monsterSkill;

            rolledSkill = (rolledSkill / totalSkillCount) * 360f;

            return rolledSkill;
        }

        private void UpdateCombatDialSettings(float speed, float target, bool stop)
        {
            CombatDialSpeed = speed;
            CombatDialTargetAngle = target;
            CombatDialStopOnOrNearTarget = stop;
        }

        /// <summary>
        /// Restores the fade durations to 0.75f and drops any damage strings not yet shown before
        /// the next round.
        /// </summary>
        private void UpateAllFieldsForNewRound()
        {
            CombatResultsFadeDuration = 0.75f;
            HitStringFadeDuration = 0.75f;

            m_playerDamagePopcorn = string.Empty;
            m_monsterDamagePopcorn = string.Empty;
        }

        #endregion

        #region Combat System Handling Methods

        /// <summary>
        /// Rolls both dice in one step, enemy first; each roll is stored on the current round and
        /// followed by its own ProcessCombat call.
        /// </summary>
        private void EnemyAttackHandlerDuelingDice()
        {
            RollDuelingDice();
        }
        private void RollDuelingDice()
        {
            RollEnemyDice(true);
            PlayerRollAttack();
        }

        /// <summary>
        /// Percentile roll: UnityEngine.Random.value in [0,1] times 100, truncated, so results run
        /// from 0 to 100, with 100 only when value is exactly 1.
        /// </summary>
        private void RollEnemyDice(bool duelingDice)
        {
            //Only one type of die can be rolled without a roll pool
            DieType type = DieType.Percentile;
            int count = 1;
            

            // Generate the roll configuration used for the roll
            RollConfiguration configuration = new RollConfiguration
            {
                DieType = type,
                NumberOfDie = count,
                RollType = RollType.Skill
            };

            // Generate the roll results, do the actual rolling into a consumable data object
            RollResults results = new RollResults
            {
                Configuration = configuration,
                TotalCount = (Int32)(UnityEngine.Random.value * 100)
            };
            // A single die, so the die list holds just the total.
            results.DieResults = new System.Collections.Generic.List<int> { results.TotalCount };

            EnemyRollComplete(results);
        }
        private void EnemyRollComplete(RollResults rollResults)
        {
            // Stored on the current round before the combat system is handed the context.
            m_combatContext.CurrentRound.EnemyRollResults = rollResults;
            m_combatSystem.ProcessCombat(m_combatContext);
        }

        private void PlayerAttackHandlerDueling()
        {
        }
        private void PlayerRollAttack()
        {
            // Remove the roll attack command to prevent them from mashing the roll button
            RollAttackCommand = null;
            // Hidden as well as removed; OnWheelHasFinishedPause shows it again.
            ShowAttackCommandButton = false;
            
            //Only one type of die can be rolled without a roll pool
            DieType type = DieType.Percentile;
            int count = 1;            

            // Generate the roll configuration used for the roll
            RollConfiguration configuration = new RollConfiguration
            {
                DieType = type,
                NumberOfDie = count,
                RollType = RollType.Skill
            };

            // Generate the roll results, do the actual rolling into a consumable data object
            RollResults results = new RollResults
            {
                Configuration = configuration,
                TotalCount = (Int32)(UnityEngine.Random.value * 100)
            };
            results.DieResults = new System.Collections.Generic.List<int> { results.TotalCount };

            PlayerRollComplete(results);
        }
        private void PlayerRollComplete(RollResults rollResults)
        {
            m_combatContext.CurrentRound.PlayerRollResults = rollResults;
            // Process the combat system as the player's roll is complete.
            m_combatSystem.ProcessCombat(m_combatContext);

        }

        /// <summary>
        /// The Complete state needs no UI change here; the combat system is simply called again.
        /// </summary>
        private void CompleteRoundHandler()
        {
            m_combatSystem.ProcessCombat(m_combatContext);
        }

        /// <summary>
        /// Final state: marks the end of combat, aims the dial at the last round's stopping point,
        /// and swaps the button to CONTINUE..., which ends the combat.
        /// </summary>
        private void CompletedHandler()
        {
            isEndOfCombat = true;

            UpdateCombatDialSettings(CombatWheelSpinner.FAST_SPEED, CalculateCombatDialStoppingPoint(), true);
            RollAttackCommand = new Command("CONTINUE...", CompleteCombat);
        }

        /// <summary>
        /// End-of-combat text follows the round text but dispatches no floating damage numbers; a
        /// Character_Died sound follows the result when the player did not survive.
        /// </summary>
        private void UpdateCombatResultsForEndOfCombat()
        {
            RoundContext currentRoundContext = m_combatContext.CurrentRound;
            bool playerDied = !m_combatContext.PlayersSurvived;

            if (playerDied)
            {
                switch (currentRoundContext.Result)
                {
                    case RoundResult.Tied:
                        OverallResult = ROUNDTIED;
                        CombatResultColorStatusFlag = COMBATRESULTFLAGTIED;
                        m_hitString = string.Empty;
                        break;

                    case RoundResult.PlayerLost:
                        // The damage sound plays inside the switch here, whereas end of round
                        // plays it in the block after its switch.
                        SoundSignals.PlaySoundEffect.Dispatch("Character_Damaged");
                        
                        OverallResult = ROUNDLOST;
                        m_hitString = GetEnemyHitString();
                        CombatResultColorStatusFlag = COMBATRESULTFLAGLOST;
                        break;

                    case RoundResult.MonsterLost:
                        int sum = currentRoundContext.GetTotalDamageOfType(DamageTypes.Physical);
                        m_monsterDamagePopcorn = sum.ToString();

                        OverallResult = ROUNDWON;
                        m_hitString = GetPlayerHitString();
                        CombatResultColorStatusFlag = COMBATRESULTFLAGWON;
                        break;
                }
                // Plays after any Character_Damaged sound from the switch above.
                SoundSignals.PlaySoundEffect.Dispatch("Character_Died");
            }
            else
            {
                switch (currentRoundContext.Result)
                {
                    case RoundResult.Tied:
                        OverallResult = ROUNDTIED;
                        CombatResultColorStatusFlag = COMBATRESULTFLAGTIED;
                        m_hitString = string.Empty;
                        break;

                    case RoundResult.PlayerLost:
                        SoundSignals.PlaySoundEffect.Dispatch("Character_Damaged");

                        OverallResult = ROUNDLOST;
                        m_hitString = GetEnemyHitString();
                        CombatResultColorStatusFlag = COMBATRESULTFLAGLOST;
                        break;

                    case RoundResult.MonsterLost:
                        int sum = currentRoundContext.GetTotalDamageOfType(DamageTypes.Physical);
                        m_monsterDamagePopcorn = sum.ToString();

                        CombatResultColorStatusFlag = COMBATRESULTFLAGWON;
                        // Format with no placeholders returns ROUNDWON unchanged.
                        OverallResult = string.Format(ROUNDWON);
                        m_hitString = GetPlayerHitString();
                        break;
                }
            }
        }

        /// <summary>
        /// Removes the listener before the final ProcessCombat, so any CombatUpdated dispatched
        /// from then on is not handled by this instance.
        /// </summary>
        private void CompleteCombat()
        {
            // Stop listening for updates on this context, it's done!
            CombatSignals.CombatUpdated.RemoveListener(CombatUpdatedHandler);
            m_combatSystem.ProcessCombat(m_combatContext);
        }
        #endregion
    }
}
