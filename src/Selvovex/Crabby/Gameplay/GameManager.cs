/*
 * Runs a day-by-day fight-and-loot loop. Each day a random normal-rarity foe is strengthened
 * according to the day count and fought by the ally. The result leads either to reward picks and
 * the next day, or to game over. The handlers wired in Awake link the arena, inventory, HUD,
 * versus box, outcome panel and ad service, so control passes from one component's event to the
 * next. In this class, days, free picks, coins and time scale are set through properties that
 * broadcast each new value. Coins are read from PlayerPrefs on Restart and saved on GameOver, and
 * ads are shown only while the remove-ads pref is unset.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using TMPro;

using Selvovex.Audio;
using Selvovex.Effects;
using Selvovex.IO;
using Selvovex.Messaging;

namespace Selvovex.Crabby.Gameplay
{
    /// <summary>
    /// Scene-level singleton through MonoSingleton: Awake subscribes to every collaborator's
    /// events, Start begins the first run, and OnDestroy detaches the handlers again.
    /// </summary>
    public class GameManager : MonoSingleton<GameManager>
    {
        [SerializeField]
        Canvas canvas;
        [SerializeField]
        Arena arena;
        [SerializeField]
        Inventory inventory;
        [SerializeField]
        HUD hud;
        [SerializeField]
        Announcement announcement;
        [SerializeField]
        VerusBox verusBox;
        [SerializeField]
        Outcome outcome;
        [SerializeField]
        Summary summary;
        [SerializeField]
        Image blackSolid;

        GameState state;
        int totalDays;
        int numOfFreePicks;
        public int totalCoins;
        float timeScale;

        const int Zero = 0;
        /// <summary>
        /// Marks that no pick phase is running; being negative, it makes HasChance false, sends
        /// item clicks to the coin branch and keeps the "picks used up" announcement from firing.
        /// </summary>
        const int Invalid = (-2147483648);
        const int MaxNumOfFreePicks = 3;
        /// <summary>
        /// Coins spent on one extra pick after the free picks are gone.
        /// </summary>
        const int CostPerPurchase = 1;
        /// <summary>
        /// Coins granted per rewarded video; the ally and foe panel handlers also use it as their
        /// upgrade amount.
        /// </summary>
        const int EarnPerWatch = 10;
        /// <summary>
        /// Chance that a victory offers a rewarded video; Random.Range(0f, 1f) &lt;= 0.5 is true
        /// about half the time.
        /// </summary>
        const float RewardBasedVideoProbability = 0.5f;
        /// <summary>
        /// PlayerPrefs stores no bools, so these ints stand for the remove-ads flag.
        /// </summary>
        const int False = 0;
        const int True = 1;

        const string SummaryMessageFormat = "Congratulation\nYou survived {0} days!";
        const string NewDayMessage = "A New Day Has Come";
        const string DamageFormat = "-{0}";
        const string AbilityUpgradeFormat = "{0} {1}";
        const string HealthPotionMessage = "Heal";
        const string HealthShortForm = "HP";
        const string AttackShortForm = "ATK";
        const string DefenseShortForm = "DEF";
        const string SpeedShortForm = "SPD";
        const string RewardMessageFormat = "Please pick {0} free rewards";
        const string ExtraRewardsOrContinueMessage = "Tap Closed Boxes for Extra Rewards or Tap Continue to move on";
        const string RewardBasedVideoMessageFormat = "Would you like to watch a video to earn {0} coins for free?";
        const string NotEnoughCoinsMessageFormat = "Need {0} more coin(s) to open Extra Reward.";

        const string IAPRemoveAds = "IAP.RemoveAds";
        const string IAPTotalCoins = "IAP.TotalCoins";

        const string SfxStageIntro = "SFX.Stage.Intro";
        const string SfxPick = "SFX.Pick";
        const string SfxCashRegister = "SFX.CashRegister";
        const string SfxRevealAll = "SFX.RevealAll";
        const string SfxCelebrationSmall = "SFX.Celebration.Small";

        /// <summary>
        /// Speeds that ChangeToNextTimeScale cycles through in order; entries must stay distinct
        /// because the current one is found by value.
        /// </summary>
        float[] timeScaleTable = { 1f, 2f, 4f, 8f };

        public GameState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        public int TotalDays
        {
            get
            {
                return totalDays;
            }
            set
            {
                totalDays = value;
                // Broadcasts on every assignment, even when the value does not change, so
                // listeners always get a refresh.
                MPI.Instance.Broadcast(MessageType.TotalDays, value);
            }
        }
        
        public int NumOfFreePicks
        {
            get
            {
                return numOfFreePicks;
            }
            set
            {
                numOfFreePicks = value;
                MPI.Instance.Broadcast(MessageType.NumberOFreefPicks, value);
            }
        }

        public bool HasChance
        {
            get
            {
                // False both after picks run out and while picks are set to Invalid.
                return NumOfFreePicks > Zero;
            }
        }

        public int TotalCoins
        {
            get
            {
                return totalCoins;
            }
            set
            {
                totalCoins = value;
                MPI.Instance.Broadcast(MessageType.TotalCoins, value);
            }
        }

        public float TimeScale
        {
            get
            {
                return timeScale;
            }
            // Only Restart and ChangeToNextTimeScale assign it, so it always holds a table entry.
            private set
            {
                timeScale = value;
                MPI.Instance.Broadcast(MessageType.TimeScale, value);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // The floating-text anchors computed below assume this canvas renders through the main
            // camera.
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "UI";

            Camera.main.orthographicSize = 80;
            State = GameState.Stop;

            // Registered in Awake so the handlers are in place before Start calls Restart and the
            // first day opens the arena.
            arena.FightersEntered += OnArenaFightersEntered;
            arena.SomebodyInjured += OnArenaSomebodyInjured;
            arena.FightEnded += OnArenaFightEnded;
            inventory.ItemClicked += OnInventoryItemClicked;
            hud.AllyPanelClicked += OnHudAllyPanelClicked;
            hud.FoePanelClicked += OnHudFoePanelClicked;
            hud.TimeScaleButtonClicked += OnHudTimeScaleButtonClicked;
            hud.RewardBasedVideoButtonClicked += OnHudRewardBasedVideoButtonClicked;
            hud.ContinueButtonClicked += OnHudContinueButtonClicked;
            verusBox.AnimationCompleted += OnVerusBoxAnimationCompleted;
            outcome.Clicked += OnOutcomeClicked;
            AdsService.Instance.RewardBasedVideoRewarded += OnRewardBasedVideoRewarded;
        }

        void Start()
        {
            Restart();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            arena.FightersEntered -= OnArenaFightersEntered;
            arena.SomebodyInjured -= OnArenaSomebodyInjured;
            arena.FightEnded -= OnArenaFightEnded;
            inventory.ItemClicked -= OnInventoryItemClicked;
            hud.AllyPanelClicked -= OnHudAllyPanelClicked;
            hud.FoePanelClicked -= OnHudFoePanelClicked;
            hud.TimeScaleButtonClicked -= OnHudTimeScaleButtonClicked;
            verusBox.AnimationCompleted -= OnVerusBoxAnimationCompleted;
            hud.TimeScaleButtonClicked -= OnHudTimeScaleButtonClicked;
            hud.RewardBasedVideoButtonClicked -= OnHudRewardBasedVideoButtonClicked;
            hud.ContinueButtonClicked -= OnHudContinueButtonClicked;
            verusBox.AnimationCompleted -= OnVerusBoxAnimationCompleted;
            outcome.Clicked -= OnOutcomeClicked;
            AdsService.Instance.RewardBasedVideoRewarded -= OnRewardBasedVideoRewarded;
        }

        /// <summary>
        /// First link of the fight chain: entry plays the versus animation at the current speed,
        /// and its completion starts the fight in OnVerusBoxAnimationCompleted.
        /// </summary>
        void OnArenaFightersEntered()
        {
            verusBox.Play(timeScale);
        }

        void OnArenaSomebodyInjured(Character character, int damage)
        {
            // Maps the injured character's top to canvas units: viewport coordinates run 0 to 1,
            // so at viewport (0.5, 0.75) on a 1080x1920 pixel canvas with scale factor 2 the
            // anchor is (270, 720).
            Vector3 position = character.Top;
            position.z -= Camera.main.transform.position.z;
            float width = (canvas.pixelRect.width / canvas.scaleFactor);
            float height = (canvas.pixelRect.height / canvas.scaleFactor);
            // Random offset of up to 20 units keeps quick successive hits from stacking on one
            // spot.
            Vector2 variant = UnityEngine.Random.insideUnitCircle * 20f;
            Vector3 viewport = Camera.main.WorldToViewportPoint(position);
            Vector2 anchor = new Vector2(width * viewport.x, height * viewport.y) + variant;
            hud.CreateFloatingText(anchor, string.Format(DamageFormat, damage), Color.white, 1f);
        }

        void OnArenaFightEnded(FightResult result)
        {
            // The outcome panel is shown for both results; the click on it is handled in
            // OnOutcomeClicked.
            outcome.Show(result);

            switch ((result))
            {
                case FightResult.Victory:
                    // Only victories can offer the video; a defeat broadcasts nothing, so the
                    // previous availability stays.
                    bool watchable = UnityEngine.Random.Range(0f, 1f) <= RewardBasedVideoProbability ? true : false;
                    MPI.Instance.Broadcast(MessageType.RewardBasedVideoAvailable, watchable);
                    break;
                case FightResult.Defeat:
                    break;
            }

        }

        /// <summary>
        /// Spends a free pick first, then coins, and otherwise shows how many coins are missing;
        /// with 0 coins and a cost of 1 the alert reads "Need 1 more coin(s)".
        /// </summary>
        void OnInventoryItemClicked(Item item)
        {
            bool opening = false;
            
            if (NumOfFreePicks > Zero)
            {
                opening = true;
                --NumOfFreePicks;

                AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxPick));
                
            }
            else if (TotalCoins >= CostPerPurchase)
            {
                opening = true;
                TotalCoins -= CostPerPurchase;

                AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxCashRegister));
            }
            else
            {
                Dialog dialog;
                // The alert dialog is created once and then reused through DialogService, so it is
                // reset before each use.
                if (!DialogService.Instance.TryGet(typeof(AlertDialog), out dialog))
                {

                    dialog = AlertDialog.Create();
                    DialogService.Instance.Add(dialog);
                    
                }
                dialog.Reset();
                (dialog as AlertDialog).SetMessage(string.Format(NotEnoughCoinsMessageFormat, CostPerPurchase - TotalCoins));
                (dialog as AlertDialog).SetPositiveButton("OK", () => { dialog.Hide(); });
                dialog.Show();
            }

            if (opening)
            {
                item.Open();
                // Every reward, coins included, goes to the ally through Consume; coin rewards are
                // also added to the total below.
                arena.Ally.Consume(item.Reward.Type, item.Reward.Value);

                Vector3 position = arena.Ally.Top;
                position.z -= Camera.main.transform.position.z;
                float width = (canvas.pixelRect.width / canvas.scaleFactor);
                float height = (canvas.pixelRect.height / canvas.scaleFactor);
                Vector3 viewport = Camera.main.WorldToViewportPoint(position);
                Vector2 anchor = new Vector2(width * viewport.x, height * viewport.y);

                if (item.Reward.Type == RewardType.Coin)
                {
                    TotalCoins += item.Reward.Value;
                }
                else
                {
                    string text = string.Empty;
                    Color color = Color.white;

                    switch (item.Reward.Type)
                    {
                        case RewardType.HealthPotion:
                            text = HealthPotionMessage;
                            color = new Color(0f, 1f, 0f);
                            break;

                        case RewardType.HealthUpgrade:
                            // "+#;-#;0" prints 5 as "+5", -3 as "-3" and 0 as "0".
                            text = string.Format(AbilityUpgradeFormat, HealthShortForm, item.Reward.Value.ToString("+#;-#;0"));
                            // Unity's Mathf.Sign returns 1 for zero, so zero and positive upgrades
                            // are gold and only negative ones are red.
                            color = Mathf.Sign(item.Reward.Value) == 1f ? new Color(1f, 0.75f, 0f) : Color.red;
                            break;

                        case RewardType.AttackUpgrade:
                            text = string.Format(AbilityUpgradeFormat, AttackShortForm, item.Reward.Value.ToString("+#;-#;0"));
                            color = Mathf.Sign(item.Reward.Value) == 1f ? new Color(1f, 0.75f, 0f) : Color.red;
                            break;

                        case RewardType.DefenseUpgrade:
                            text = string.Format(AbilityUpgradeFormat, DefenseShortForm, item.Reward.Value.ToString("+#;-#;0"));
                            color = Mathf.Sign(item.Reward.Value) == 1f ? new Color(1f, 0.75f, 0f) : Color.red;
                            break;
                    }

                    // Reward types outside the three upgrades and the potion fall through with
                    // empty text in white.
                    hud.CreateFloatingText(anchor, text, color, 2.0f);
                }

                var param = new ParticleSystem.EmitParams()
                {
                    position = item.transform.position,
                    applyShapeToPosition = true
                };      

                // One halo and eight star particles burst at the opened item.
                ParticlePlayground.Instance.Emit(AssetLibrary.Instance.ParticleSystems["Gameplay.Pick.Halo"], param, 1);
                ParticlePlayground.Instance.Emit(AssetLibrary.Instance.ParticleSystems["Gameplay.Pick.Star"], param, 8);
                
            }

            // Because it runs after the decrement, the hint appears as the last free pick is used.
            // It appears again on each coin purchase while the count stays at zero.
            if (NumOfFreePicks == Zero)
            {
                announcement.SetMessage(ExtraRewardsOrContinueMessage);
                announcement.Open(5.0f);
            }
        }

        /// <summary>
        /// Each click applies a potion with value -1 and raises health, attack and defense by 10
        /// each.
        /// </summary>
        void OnHudAllyPanelClicked()
        {          
            arena.Ally.Consume(RewardType.HealthPotion, -1);
            arena.Ally.Upgrade(CharacterAttribute.Health, EarnPerWatch);
            arena.Ally.Upgrade(CharacterAttribute.Attack, EarnPerWatch);
            arena.Ally.Upgrade(CharacterAttribute.Defense, EarnPerWatch);
        }

        void OnHudFoePanelClicked()
        {
            arena.Foe.Consume(RewardType.HealthPotion, -1);
            arena.Foe.Upgrade(CharacterAttribute.Health, EarnPerWatch);
            arena.Foe.Upgrade(CharacterAttribute.Attack, EarnPerWatch);
            arena.Foe.Upgrade(CharacterAttribute.Defense, EarnPerWatch);
        }

        void OnHudTimeScaleButtonClicked()
        {
            ChangeToNextTimeScale();
        }

        /// <summary>
        /// Answering YES only starts the video; coins arrive later, when the ad service raises
        /// RewardBasedVideoRewarded.
        /// </summary>
        void OnHudRewardBasedVideoButtonClicked()
        {
            Dialog dialog;
            if (!DialogService.Instance.TryGet(typeof(AlertDialog), out dialog))
            {

                dialog = AlertDialog.Create();
                DialogService.Instance.Add(dialog);
                
            }
            dialog.Reset();
            (dialog as AlertDialog).SetMessage(string.Format(RewardBasedVideoMessageFormat, EarnPerWatch));
            (dialog as AlertDialog).SetPositiveButton("YES", () =>
            {
                AdsService.Instance.ShowRewardBasedVideo();
                dialog.Hide();
            });
            (dialog as AlertDialog).SetNegativeButton("NO", () => { dialog.Hide(); });
            dialog.Show();
        }

        void OnHudContinueButtonClicked()
        {
            // Hides the video offer at once, since the day is ending.
            StartCoroutine(Showdown());
            MPI.Instance.Broadcast(MessageType.RewardBasedVideoAvailable, false);
        }

        void OnVerusBoxAnimationCompleted()
        {
            arena.FightBegin();
        }

        /// <summary>
        /// Victory opens a three-pick reward phase on a restocked inventory. Defeat shows an
        /// interstitial unless ads are removed, then ends the run. With ads on, either way the
        /// banner is hidden and a new one requested.
        /// </summary>
        void OnOutcomeClicked()
        {
            switch (arena.Result)
            {
                case FightResult.Victory:
                    NumOfFreePicks = MaxNumOfFreePicks;
                    announcement.SetMessage(string.Format(RewardMessageFormat, NumOfFreePicks));
                    announcement.Open(3.0f);
                    inventory.Restock();
                    inventory.IsInteractable = true;
                    break;
                case FightResult.Defeat:
                    if (PlayerPrefs.GetInt(IAPRemoveAds, False) == False)
                    {
                        AdsService.Instance.ShowInterstitial();
                    }

                    GameOver();
                    break;
            }

            if (PlayerPrefs.GetInt(IAPRemoveAds, False) == False)
            {
                AdsService.Instance.HideBanner();
                AdsService.Instance.RequestBanner();
            }
        }

        void OnRewardBasedVideoRewarded()
        {
            TotalCoins += EarnPerWatch;
            MPI.Instance.Broadcast(MessageType.RewardBasedVideoAvailable, false);
        }

        void GameOver()
        {
            State = GameState.Stop;
            PlayerPrefs.SetInt(IAPTotalCoins, TotalCoins);

            // TotalDays was incremented when the losing day began, so losing on day 4 reports 3
            // days survived.
            summary.Message.text = string.Format(SummaryMessageFormat, TotalDays - 1);
            summary.gameObject.SetActive(true);

            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxCelebrationSmall));
        }

        void Restart()
        {
            // TotalDays starts at zero because NextDay increments it before use, making the first
            // day 1.
            State = GameState.Play;

            TotalDays = Zero;
            NumOfFreePicks = Invalid;
            TotalCoins = PlayerPrefs.GetInt(IAPTotalCoins, Zero);
            TimeScale = timeScaleTable[Zero];

            arena.IsRunning = true;
            arena.SetAlly(Instantiate(DatabaseService.Instance.Characters["Crabby"]));
            NextDay();
        }

        IEnumerator Showdown()
        {
            // Ends the pick phase before the reveal, so later clicks no longer use free picks or
            // repeat the announcement.
            NumOfFreePicks = Invalid;

            yield return new WaitForSeconds(1f);

            // Reveals every item for two seconds before the fade to the next day starts.
            inventory.RevealAll();
            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxRevealAll));

            yield return new WaitForSeconds(2f);

            CallItADay();
        }

        void NextDay()
        {
            ++TotalDays;

            NumOfFreePicks = Invalid;
            announcement.SetMessage(NewDayMessage);
            // Divided by the speed, so the banner stays 2 seconds at 1x and 0.5 seconds at 4x.
            announcement.Open(2.0f / TimeScale);

            int index = -1;

            // Needs at least one Normal-rarity character; Random.Range with ints excludes the
            // upper bound, so index stays within the list.
            List<CharacterModel> list = new List<CharacterModel>(DatabaseService.Instance.Characters.Values).FindAll(m => m.Rarity == CharacterRarity.Normal);
            index = UnityEngine.Random.Range(0, list.Count);

            arena.SetFoe(Instantiate(list[index]));

            List<RewardType> list2 = new List<RewardType>() { RewardType.HealthUpgrade, RewardType.AttackUpgrade, RewardType.DefenseUpgrade };

            // Applies TotalDays boosts of 3 to randomly chosen stats, so on day 3 the foe gets 9
            // points spread over health, attack and defense.
            for (int i = 0, j = TotalDays; i < j; ++i)
            {
                index = UnityEngine.Random.Range(0, list2.Count);
                arena.Foe.Consume(list2[index], 3);
            }

            arena.Open();

            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxStageIntro));

            if (PlayerPrefs.GetInt(IAPRemoveAds, False) == False)
            {
                AdsService.Instance.ShowBanner();
            }   
        }

        void CallItADay()
        {
            StartCoroutine(TimeElaspe());
        }

        IEnumerator TimeElaspe()
        {         
            blackSolid.gameObject.SetActive(true);
            // A zero-duration fade first snaps the overlay transparent, so the one-second fade to
            // black always starts from clear.
            blackSolid.CrossFadeAlpha(0f, 0f, false);
            blackSolid.CrossFadeAlpha(1f, 1f, false);

            yield return new WaitForSeconds(1f);

            // Arena and inventory are swapped while the screen is fully black, then the overlay
            // fades out and is switched off.
            arena.Cleanup();
            inventory.CleanOut();
            NextDay();            

            blackSolid.CrossFadeAlpha(0f, 1f, false);

            yield return new WaitForSeconds(1f);
            blackSolid.gameObject.SetActive(false);
        }

        public void ChangeToNextTimeScale()
        {
            // Finds the current speed by exact match. The last entry wraps to the first, so 8
            // becomes 1. A value not in the table gives -1, which is incremented to 0 and also
            // resets to 1x.
            int index = Array.FindIndex(timeScaleTable, (float t) => { return t == TimeScale; });
            int length = timeScaleTable.Length;
            index = index == length - 1 ? Zero : ++index;
            TimeScale = timeScaleTable[index];
        }
    }
}
