/*
 * Keeps the fight HUD up to date (day and turn counters, ally and foe stats, time scale, coins and
 * free picks) and spawns pooled floating texts. Awake subscribes one handler per MessageType on
 * MPI.Instance. Each handler unboxes the pushed value and writes it into one text or toggle, so
 * the display changes only when a message arrives. Button clicks are passed on as parameterless C#
 * events, so other code can react without holding the Button references.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Selvovex;
using Selvovex.Messaging;

namespace Selvovex.Crabby.Gameplay
{
    public class HUD : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup     canvasGroup;
        [SerializeField]
        private TextMeshProUGUI totalDays;
        [SerializeField]
        private TextMeshProUGUI numOfTurns;
        [SerializeField]
        private TextMeshProUGUI turnLimit;
        /// <summary>
        /// The stat handlers use index 0 for the ally and index 1 for the foe in each stat array.
        /// Each array must therefore hold at least two entries, or the foe handlers throw
        /// IndexOutOfRangeException.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI[] healthValues;
        [SerializeField]
        private TextMeshProUGUI[] healthMaxValues;
        [SerializeField]
        private TextMeshProUGUI[] attackValues;
        [SerializeField]
        private TextMeshProUGUI[] defenseValues;
        [SerializeField]
        private TextMeshProUGUI[] speedValues;
        [SerializeField]
        private GameObject      floatingTextReference;
        [SerializeField]
        private Transform       floatingTextsGroup;
        [SerializeField]
        private Button          allyPanel;
        [SerializeField]
        private Button          foePanel;
        [SerializeField]
        private Button          timeScaleButton;
        [SerializeField]
        private TextMeshProUGUI timeScaleValue;
        [SerializeField]
        private TextMeshProUGUI totalCoinsValue;
        [SerializeField]
        private Transform       numOfPicksGroup;
        [SerializeField]
        private TextMeshProUGUI numOfPicksValue;
        [SerializeField]
        private Button          rewardBasedVideoButton;
        [SerializeField]
        private Button          continueButton;

        /// <summary>
        /// This pool holds every floating text ever instantiated. Entries are never removed from
        /// it; they are only reused once they report IsReusable.
        /// </summary>
        private List<FloatingText>  floatingTexts;

        public event Action         AllyPanelClicked;
        public event Action         FoePanelClicked;
        public event Action         TimeScaleButtonClicked;
        public event Action         RewardBasedVideoButtonClicked;
        public event Action         ContinueButtonClicked;

        /// <summary>
        /// This sentinel means there is no free-pick count to show. OnNumberOfFreePicksUpdated
        /// hides the picks group when it receives this value.
        /// </summary>
        public const int            Invalid = int.MinValue;
        /// <summary>
        /// Only a free-pick count equal to this value enables the continue button.
        /// </summary>
        public const int            Zero = 0;
        
        private const string        DayFormat = "Day {0}";
        private const string        MaxHealthFormat = "( {0} )";
        private const string        TimeScaleFormat = "X{0}";

        private void Awake()
        {
            // The list is created here so that CreateFloatingText can run as soon as the object
            // has awoken.
            floatingTexts = new List<FloatingText>();
            // Listen to UI events
            allyPanel.onClick.AddListener(OnAllyPanelClicked);
            foePanel.onClick.AddListener(OnFoePanelClicked);
            timeScaleButton.onClick.AddListener(OnTimeScaleButtonClicked);
            rewardBasedVideoButton.onClick.AddListener(OnRewardBasedVideoButtonClicked);
            continueButton.onClick.AddListener(OnContinueButtonClicked);
            // Listen to mesages
            MPI.Instance.StartListening(MessageType.TotalDays, OnTotalDaysUpdated);
            MPI.Instance.StartListening(MessageType.NumberOfTurns, OnNumberOfTurnsUpdated);
            MPI.Instance.StartListening(MessageType.TurnLimit, OnTurnLimitUpdated);
            MPI.Instance.StartListening(MessageType.AllyHealth, OnAllyHealthUpdated);
            MPI.Instance.StartListening(MessageType.AllyMaxHealth, OnAllyMaxHealthUpdated);
            MPI.Instance.StartListening(MessageType.AllyAttack, OnAllyAttackUpdated);
            MPI.Instance.StartListening(MessageType.AllyDefense, OnAllyDefenseUpdated);
            MPI.Instance.StartListening(MessageType.AllySpeed, OnAllySpeedUpdated);
            MPI.Instance.StartListening(MessageType.FoeHealth, OnFoeHealthUpdated);
            MPI.Instance.StartListening(MessageType.FoeMaxHealth, OnFoeMaxHealthUpdated);
            MPI.Instance.StartListening(MessageType.FoeAttack, OnFoeAttackUpdated);
            MPI.Instance.StartListening(MessageType.FoeDefense, OnFoeDefenseUpdated);
            MPI.Instance.StartListening(MessageType.FoeSpeed, OnFoeSpeedUpdated);
            MPI.Instance.StartListening(MessageType.TimeScale, OnTimeScaleUpdated);
            MPI.Instance.StartListening(MessageType.NumberOFreefPicks, OnNumberOfFreePicksUpdated);
            MPI.Instance.StartListening(MessageType.TotalCoins, OnTotalCoinsUpdated);
            MPI.Instance.StartListening(MessageType.RewardBasedVideoAvailable, OnRewardBasedVideoAvailableUpdated);
        }

        private void OnDestroy()
        {
            // Stop listening to UI events
            timeScaleButton.onClick.RemoveListener(OnTimeScaleButtonClicked);
            continueButton.onClick.RemoveListener(OnContinueButtonClicked);
            // Stop listening to mesages
            MPI.Instance.StopListening(MessageType.TotalDays, OnTotalDaysUpdated);
            MPI.Instance.StopListening(MessageType.NumberOfTurns, OnNumberOfTurnsUpdated);
            MPI.Instance.StopListening(MessageType.TurnLimit, OnTurnLimitUpdated);
            MPI.Instance.StopListening(MessageType.AllyHealth, OnAllyHealthUpdated);
            MPI.Instance.StopListening(MessageType.AllyMaxHealth, OnAllyMaxHealthUpdated);
            MPI.Instance.StopListening(MessageType.AllyAttack, OnAllyAttackUpdated);
            MPI.Instance.StopListening(MessageType.AllyDefense, OnAllyDefenseUpdated);
            MPI.Instance.StopListening(MessageType.AllySpeed, OnAllySpeedUpdated);
            MPI.Instance.StopListening(MessageType.FoeHealth, OnFoeHealthUpdated);
            MPI.Instance.StopListening(MessageType.FoeMaxHealth, OnFoeMaxHealthUpdated);
            MPI.Instance.StopListening(MessageType.FoeAttack, OnFoeAttackUpdated);
            MPI.Instance.StopListening(MessageType.FoeDefense, OnFoeDefenseUpdated);
            MPI.Instance.StopListening(MessageType.FoeSpeed, OnFoeSpeedUpdated);
            MPI.Instance.StopListening(MessageType.TimeScale, OnTimeScaleUpdated);
            MPI.Instance.StopListening(MessageType.NumberOFreefPicks, OnNumberOfFreePicksUpdated);
            MPI.Instance.StopListening(MessageType.TotalCoins, OnTotalCoinsUpdated);
            MPI.Instance.StopListening(MessageType.RewardBasedVideoAvailable, OnRewardBasedVideoAvailableUpdated);
        }

        private void OnAllyPanelClicked()
        {
            // The null check skips the call when nothing has subscribed, because invoking a null
            // delegate throws.
            if (AllyPanelClicked != null)
            {
                AllyPanelClicked();
            }
        }

        private void OnFoePanelClicked()
        {
            if (FoePanelClicked != null)
            {
                FoePanelClicked();
            }
        }

        private void OnTimeScaleButtonClicked()
        {
            if (TimeScaleButtonClicked != null)
            {
                TimeScaleButtonClicked();
            }
        }

        private void OnRewardBasedVideoButtonClicked()
        {
            if (RewardBasedVideoButtonClicked != null)
            {
                RewardBasedVideoButtonClicked();
            }
        }

        private void OnContinueButtonClicked()
        {
            if (ContinueButtonClicked != null)
            {
                ContinueButtonClicked();
            }
        }

        private void OnTotalDaysUpdated(ValueType value)
        {
            // Messages arrive as a boxed ValueType, and unboxing with (int) needs the boxed value
            // to be exactly an int; a boxed long or float throws InvalidCastException. For
            // example, 7 renders as "Day 7".
            totalDays.text = string.Format(DayFormat, (int)value);
        }

        private void OnNumberOfTurnsUpdated(ValueType value)
        {
            // The "0" format prints a plain integer with no group separators, so 1234 shows as
            // "1234" and -5 as "-5".
            numOfTurns.text = ((int)value).ToString("0");
        }

        private void OnTurnLimitUpdated(ValueType value)
        {
            turnLimit.text = ((int)value).ToString("0");
        }

        private void OnAllyHealthUpdated(ValueType value)
        {
            healthValues[0].text = ((int)value).ToString("0");
        }

        private void OnAllyMaxHealthUpdated(ValueType value)
        {
            // MaxHealthFormat wraps the maximum, so 30 shows as "( 30 )" next to the current
            // value.
            healthMaxValues[0].text = string.Format(MaxHealthFormat, (int)value);
        }

        private void OnAllyAttackUpdated(ValueType value)
        {
            attackValues[0].text = ((int)value).ToString("0");
        }

        private void OnAllyDefenseUpdated(ValueType value)
        {
            defenseValues[0].text = ((int)value).ToString("0");
        }

        private void OnAllySpeedUpdated(ValueType value)
        {
            speedValues[0].text = ((int)value).ToString("0");
        }

        private void OnFoeHealthUpdated(ValueType value)
        {
            healthValues[1].text = ((int)value).ToString("0");
        }

        private void OnFoeMaxHealthUpdated(ValueType value)
        {
            healthMaxValues[1].text = string.Format(MaxHealthFormat, (int)value);
        }

        private void OnFoeAttackUpdated(ValueType value)
        {
            attackValues[1].text = ((int)value).ToString("0");
        }

        private void OnFoeDefenseUpdated(ValueType value)
        {
            defenseValues[1].text = ((int)value).ToString("0");
        }

        private void OnFoeSpeedUpdated(ValueType value)
        {
            speedValues[1].text = ((int)value).ToString("0");
        }

        private void OnTimeScaleUpdated(ValueType value)
        {
            // Time scale is the only value unboxed as float, so the sender must box a float for
            // this message. For example, 2f shows as "X2".
            timeScaleValue.text = string.Format(TimeScaleFormat, (float)value);
        }

        private void OnNumberOfFreePicksUpdated(ValueType value)
        {
            // Invalid hides the picks counter; any other value, negatives included, shows it. The
            // continue button unlocks only at exactly zero. So 3 gives a visible "3" and a
            // disabled button, 0 gives "0" and an enabled button, and Invalid gives a hidden
            // counter and a disabled button.
            numOfPicksGroup.gameObject.SetActive((int)value != Invalid);
            continueButton.interactable = (int)value == Zero;
            numOfPicksValue.text = ((int)value).ToString("0");
        }

        private void OnTotalCoinsUpdated(ValueType value)
        {
            totalCoinsValue.text = ((int)value).ToString("0");
        }

        private void OnRewardBasedVideoAvailableUpdated(ValueType value)
        {
            // The button becomes interactable only when the message carries true and AdsService
            // reports a loaded video. The check runs only when a message arrives, so a video that
            // loads later does not enable the button until another message comes.
            rewardBasedVideoButton.interactable = AdsService.Instance.IsRewardBasedVideoLoaded && (bool)value;
        }

        public void CreateFloatingText(Vector2 anchoredPosition, string message, Color color, float duration)
        {
            // nextIndex is used only to name a newly instantiated text, so each instance's name
            // carries its position in the pool.
            var nextIndex = floatingTexts.Count;
            // This finds the first pooled text that reports IsReusable. Only when none is free
            // does the pool grow by one instance, parented under floatingTextsGroup.
            var inactive = floatingTexts.Find(r => r.IsReusable == true);
            if (inactive == null)
            {
                var go = Instantiate(floatingTextReference, floatingTextsGroup);
                go.name = string.Format("FloatingText [{0}]", nextIndex);
                inactive = go.GetComponent<FloatingText>();
                floatingTexts.Add(inactive);                
            }
            // Fresh and recycled instances both go through Reuse and then the same setup. A text
            // taken from the pool therefore shows this call's position, message, colour and
            // duration, whatever it showed before.
            inactive.Reuse();
            inactive.SetAnchoredPosition(anchoredPosition);
            inactive.SetMessage(message, color);
            inactive.Show(duration);
        }
    }
}
