/*
 * Drives the game end to end through its scenes. Each test starts from a reset engine, cleared
 * PlayerPrefs, a fixed random seed and a captured console, then loads scene 0 and runs one second
 * of frames so the intro is up. Helpers read on-screen text by object name, tap named objects
 * through Program.Tap and step frames until a condition holds. Many assertions count tagged log
 * lines such as "[anim]", "[sound]", "[ads]" and "[scene]" in the captured output. Dispose
 * restores the console and fails any test whose log holds "Error:".
 */
using System;
using System.IO;
using System.Linq;
using Example;
using Selvovex;
using Selvovex.Audio;
using Selvovex.Crabby;
using Selvovex.Crabby.Gameplay;
using Selvovex.Navigation;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The game's jobs, through the example's scenes as the program joins them.</summary>
    public class GameTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can put the console back; otherwise later tests would keep writing into
        /// this test's buffer.
        /// </summary>
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test. Output
        /// is redirected before the scenes are registered and loaded, so lines written during the
        /// first load are captured; the banner test depends on seeing "[ads] banner hidden" from
        /// that load.
        /// </summary>
        public GameTests()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            // Seed 7 makes reward boxes, foe picks and video offers repeat from run to run.
            UnityEngine.Random.InitState(7);
            Console.SetOut(output);
            Scenes.Register();
            SceneManager.LoadSceneAsync(0, LoadSceneMode.Additive);
            // One second of game time is enough for the intro canvas and its music, as the first
            // test checks.
            Engine.Run(1f);
        }

        public void Dispose()
        {
            // The console is restored before the assertion, so a failing assertion still leaves
            // the real console in place.
            Console.SetOut(console);
            Assert.DoesNotContain("Error:", output.ToString());
        }

        /// <summary>
        /// Re-read on each access, so it always includes the lines written since the last read.
        /// </summary>
        private string Output { get { return output.ToString(); } }

        /// <summary>
        /// Reads the TextMeshPro label of the named object; a missing object makes GameObject.Find
        /// return null and this call throw.
        /// </summary>
        private static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
        }

        /// <summary>
        /// Only for plain numbers: labels such as "Day 1" or "( 110 )" would make int.Parse throw,
        /// which is why the foe panel test trims parentheses first.
        /// </summary>
        private static int Number(string name)
        {
            return int.Parse(Text(name));
        }

        private static void Tap(string name)
        {
            // Program.Tap reports whether the tap landed; the fight test calls it directly to
            // check that a tap does not land.
            Assert.True(Program.Tap(name), "The tap on " + name + " did not land.");
        }

        /// <summary>Runs the frames until the condition holds, for a minute of game time at most.</summary>
        private static void RunUntil(Func<bool> condition)
        {
            // The condition is checked before each frame, so no frame runs if it already holds;
            // the final assertion evaluates it once more, which matters for conditions with side
            // effects such as the one in the navigation test.
            for (int i = 0; i < 3000 && !condition(); i++)
            {
                Engine.Frame();
            }
            Assert.True(condition());
        }

        private int Occurrences(string text)
        {
            // Splitting on n non-overlapping matches gives n + 1 parts: "a x b x" split on "x"
            // gives three parts, so the count is 2.
            return Output.Split(text).Length - 1;
        }

        private void Play()
        {
            Tap("Play");
            // Waits for the GameManager object instead of a fixed time, since the scene change
            // runs through a transition.
            RunUntil(() => GameObject.Find("GameManager") != null);
        }

        private void FinishFight(string result)
        {
            // The count is taken first so an outcome line from an earlier fight cannot end the
            // wait; the retry and multi-day tests rely on this.
            int before = Occurrences("[anim] Outcome: " + result);
            RunUntil(() => Occurrences("[anim] Outcome: " + result) > before);
        }

        private static string Alert()
        {
            // Dialog messages use the legacy UI Text component, not TextMeshPro, so Text cannot
            // read them.
            return GameObject.Find("Message").GetComponent<UnityEngine.UI.Text>().text;
        }

        [Fact]
        public void StartBringsUpIntroWithItsMusic()
        {
            Assert.NotNull(GameObject.Find("Intro Canvas"));
            Assert.Contains("[sound] BGM.Intro", Output);
        }

        [Fact]
        public void MenuReachesEachSceneThroughTheMistAndBack()
        {
            Tap("Crabby");
            Assert.Contains("[anim] Crabby: Enter", Output);

            foreach (string site in new[] { "Shop", "Credit" })
            {
                Tap(site);
                // Half a second in, the mist transition must be on screen; the wait then needs
                // both the target canvas present and the mist gone.
                Engine.Run(0.5f);
                Assert.NotNull(GameObject.Find("Mist[0]"));
                RunUntil(() => GameObject.Find(site + " Canvas") != null && GameObject.Find("Mist[0]") == null);
                Assert.Null(GameObject.Find("Intro Canvas"));

                Tap("Back");
                RunUntil(() => GameObject.Find("Intro Canvas") != null);
                Assert.Null(GameObject.Find(site + " Canvas"));
            }

            Play();
            // Looks only at the log after scene 1's most recent load, so an unload from an earlier
            // visit cannot satisfy it.
            Assert.Contains("[scene] 1 unloaded", Output.Substring(Output.LastIndexOf("[scene] 1 loaded")));
            Assert.NotNull(GameObject.Find("GameManager"));
        }

        [Fact]
        public void ADayShowsTheFightersAndRunsTheFightToItsOutcome()
        {
            Play();
            Assert.Equal("Day 1", Text("Day"));
            Assert.Equal("20", Text("Ally Attack"));
            int foeHealth = Number("Foe Health");
            // Damage is clamped at zero: with the ally's attack of 20 and a foe defense of 25 the
            // expected damage would be 0, not -5.
            int damage = Math.Max(0, Number("Ally Attack") - Number("Foe Defense"));
            // The outcome cannot be tapped while the fight is still running.
            Assert.False(Program.Tap("Outcome"));

            RunUntil(() => Text("Turn") == "1" && Number("Foe Health") < foeHealth);
            Assert.Equal(foeHealth - damage, Number("Foe Health"));
            Assert.Contains("Ally attack Foe for " + damage + " damage.", Output);

            FinishFight("Victory");
            Assert.True(Number("Turn") > 1);
            Tap("Outcome");
        }

        [Fact]
        public void VictoryGivesPicksAndBoxesThenANewDay()
        {
            Play();
            FinishFight("Victory");
            Tap("Outcome");
            // A victory gives three picks and twelve boxes, Item [0] to Item [11].
            Assert.Equal("3", Text("Picks Value"));
            Assert.NotNull(GameObject.Find("Item [11]"));
            Assert.Null(GameObject.Find("Item [12]"));

            Item first = GameObject.Find("Item [0]").GetComponent<Item>();
            string[] stats = { "Ally Max Health", "Ally Attack", "Ally Defense", "Coins" };
            string[] before = stats.Select(Text).ToArray();
            Tap("Item [0]");
            Assert.Equal(ItemState.Open, first.State);
            Assert.Equal("2", Text("Picks Value"));
            // Finds the one stat label that changed after the first pick; the switch then ties
            // each reward type to its label, and any other type must change none.
            string changed = stats.FirstOrDefault(s => Text(s) != before[Array.IndexOf(stats, s)]);
            switch (first.Reward.Type)
            {
                case RewardType.HealthUpgrade: Assert.Equal("Ally Max Health", changed); break;
                case RewardType.AttackUpgrade: Assert.Equal("Ally Attack", changed); break;
                case RewardType.DefenseUpgrade: Assert.Equal("Ally Defense", changed); break;
                case RewardType.Coin: Assert.Equal("Coins", changed); break;
                default: Assert.Null(changed); break;
            }

            Tap("Item [1]");
            Tap("Item [2]");
            // With the three free picks spent, further boxes require payment and Continue becomes
            // available.
            Assert.True(GameObject.Find("Item [3]").GetComponent<Item>().IsPaymentRequired);
            Assert.True(GameObject.Find("Continue").GetComponent<Button>().interactable);

            // One coin pays for exactly one box: Item [3] opens and coins go from 1 to 0, then
            // Item [4] stays closed and the alert asks for one more coin.
            GameManager.Instance.TotalCoins = 1;
            Tap("Item [3]");
            Assert.Equal(ItemState.Open, GameObject.Find("Item [3]").GetComponent<Item>().State);
            Assert.Equal("0", Text("Coins"));
            Tap("Item [4]");
            Assert.Equal(ItemState.Close, GameObject.Find("Item [4]").GetComponent<Item>().State);
            Assert.Equal("Need 1 more coin(s) to open Extra Reward.", Alert());
            Tap("Positive");

            Tap("Continue");
            // Continue opens the remaining boxes; waiting for Item [11] to open comes before
            // waiting for the new day.
            RunUntil(() => GameObject.Find("Item [11]").GetComponent<Item>().State == ItemState.Open);
            RunUntil(() => Text("Day") == "Day 2");
            // Identifies the foe's model by its speed; Single throws unless exactly one normal
            // model has that speed.
            CharacterModel foe = DatabaseService.Instance.Characters.Values.Single(m => m.Rarity == CharacterRarity.Normal && m.BasicSpeed == Number("Foe Speed"));
            // On day 2 the foe's health, attack and defense together come to six more than the sum
            // of the model's base values.
            Assert.Equal(foe.BasicHealth + foe.BasicAttack + foe.BasicDefense + 2 * 3, Number("Foe Health") + Number("Foe Attack") + Number("Foe Defense"));
        }

        [Fact]
        public void DefeatSavesTheCoinsAndOutroOffersARetry()
        {
            // A base health of 1 makes the ally lose the first fight.
            DatabaseService.Instance.Characters["Crabby"].BasicHealth = 1;
            Play();
            // Set after Play so the game manager exists; the defeat must then save these 7 coins
            // under "IAP.TotalCoins".
            GameManager.Instance.TotalCoins = 7;
            FinishFight("Defeat");
            Tap("Outcome");
            Assert.Contains("[ads] interstitial shows", Output);
            Assert.Equal(7, PlayerPrefs.GetInt("IAP.TotalCoins", 0));
            Assert.Equal("Congratulation\nYou survived 0 days!", Text("Summary Message"));

            Tap("Summary");
            RunUntil(() => GameObject.Find("Outro Canvas") != null);
            Assert.Equal("Do you want to Retry?", Alert());
            // Retry starts a new game that shows the saved 7 coins.
            Tap("Positive");
            RunUntil(() => GameObject.Find("GameManager") != null);
            Assert.Equal("7", Text("Coins"));

            FinishFight("Defeat");
            Tap("Outcome");
            Tap("Summary");
            RunUntil(() => GameObject.Find("Outro Canvas") != null);
            // Declining the retry goes back to the intro.
            Tap("Negative");
            RunUntil(() => GameObject.Find("Intro Canvas") != null);
        }

        [Fact]
        public void TimeScaleStepsAndWrapsAround()
        {
            Play();
            Assert.Equal("X1", Text("Time Scale Value"));
            // Each tap steps the speed up one level, and after X8 it wraps to X1.
            foreach (string scale in new[] { "X2", "X4", "X8", "X1" })
            {
                Tap("Time Scale");
                Assert.Equal(scale, Text("Time Scale Value"));
            }
        }

        [Fact]
        public void RewardedVideoPaysTenCoinsOnlyWhenWatched()
        {
            Play();
            Button video = GameObject.Find("Video").GetComponent<Button>();
            // Plays day after day until the video button becomes available. The day counter grows
            // only after the check, so day 1 is just a fight, and each later day first spends the
            // three picks and waits for "Day n". Reaching day 10 without an offer fails the test.
            for (int day = 1; !video.interactable; day++)
            {
                Assert.True(day < 10, "No video was offered.");
                if (day > 1)
                {
                    Tap("Outcome");
                    Tap("Item [0]");
                    Tap("Item [1]");
                    Tap("Item [2]");
                    Tap("Continue");
                    RunUntil(() => Text("Day") == "Day " + day);
                }
                FinishFight("Victory");
            }
            int coins = Number("Coins");

            Tap("Video");
            Assert.Equal("Would you like to watch a video to earn 10 coins for free?", Alert());
            // Declining the offer must leave the coins unchanged.
            Tap("Negative");
            Assert.Equal(coins, Number("Coins"));

            Tap("Video");
            Tap("Positive");
            Assert.Contains("[ads] rewarded video shows", Output);
            // Watching pays exactly 10 coins, and the button is then disabled.
            Assert.Equal(coins + 10, Number("Coins"));
            Assert.False(video.interactable);
        }

        [Fact]
        public void BannerIsHiddenOnLoadShownEachDayAndRequestedAfterEachOutcome()
        {
            Assert.Contains("[ads] banner hidden", Output);
            Assert.DoesNotContain("[ads] banner shown", Output);
            Play();
            Assert.Contains("[ads] banner shown", Output);
            // Counts the load lines so far; after the outcome and one frame there must be exactly
            // one more, with the banner hidden as the last log line.
            int loads = Occurrences("HandleAdLoaded");

            FinishFight("Victory");
            Tap("Outcome");
            Engine.Frame();
            Assert.Equal(loads + 1, Occurrences("HandleAdLoaded"));
            Assert.EndsWith("[ads] banner hidden", Output.TrimEnd());
        }
    
        [Fact]
        public void CharacterIgnoresHitsOnTheDeadAndHealsOnlyTheLiving()
        {
            Play();
            Character ally = GameObject.Find("Ally").GetComponent<Character>();
            Character foe = GameObject.Find("Foe").GetComponent<Character>();
            // Health 100 less 30 plus 10 gives 80; the health upgrade of 10 then lifts both
            // current health (to 90) and maximum (to 110).
            ally.UnderAttack(30);
            ally.Heal(10);
            Assert.Equal("80", Text("Ally Health"));
            ally.Upgrade(CharacterAttribute.Health, 10);
            Assert.Equal("90", Text("Ally Health"));
            Assert.Equal("( 110 )", Text("Ally Max Health"));

            // A defense of over 100 clamps the ally's damage to 0, so the foe's health stays the
            // same.
            foe.Upgrade(CharacterAttribute.Defense, 100);
            int foeHealth = Number("Foe Health");
            ally.Attack(foe);
            Assert.Equal(foeHealth, Number("Foe Health"));
            Assert.Contains("Ally attack Foe for 0 damage.", Output);

            // After the killing blow, the heal and the further hit both leave health at 0 and each
            // log "Foe is already dead.", while the send-off animation plays once.
            foe.UnderAttack(1000);
            foe.Heal(5);
            foe.UnderAttack(5);
            Assert.False(foe.IsAlive);
            Assert.Equal("0", Text("Foe Health"));
            Assert.Equal(2, Occurrences("Foe is already dead."));
            Assert.Equal(1, Occurrences("[anim] Foe: SendOff"));
        }

        [Fact]
        public void AudioPlayerReusesIdleSourcesAndSkipsFarOrMissingCues()
        {
            AudioPlayer player = AudioPlayer.Instance;
            Cue pick = SoundLibrary.Instance.GetCue("SFX.Pick");
            // The test asserts two sound sources after the first play; after 1.5 seconds the
            // second play reuses an idle source, so the count stays at two.
            player.Play(pick);
            Assert.Equal(2, player.transform.childCount);
            Engine.Run(1.5f);
            player.Play(pick);
            Assert.Equal(2, player.transform.childCount);

            int sounds = Occurrences("[sound]");
            // A point one unit beyond the cue's MaxDistance, and a cue name with no entry in the
            // library, must both play no sound.
            player.PlayAtPoint(pick, new Vector3(pick.MaxDistance + 1f, 0f, -10f));
            player.Play(SoundLibrary.Instance.GetCue("SFX.Missing"));
            Assert.Equal(sounds, Occurrences("[sound]"));

            player.StopAll();
            Assert.DoesNotContain(Sources(), s => s.isPlaying);
        }

        private static AudioSource[] Sources()
        {
            // Collects the AudioSource of every child of the audio player.
            Transform player = AudioPlayer.Instance.transform;
            return Enumerable.Range(0, player.childCount).Select(i => player.GetChild(i).GetComponent<AudioSource>()).ToArray();
        }

        [Fact]
        public void DialogServiceHandsOutOnlyAnInactiveDialogOfTheExactTypeAndWarnsOnRepeats()
        {
            DialogService service = DialogService.Instance;
            AlertDialog alert = AlertDialog.Create();
            service.Add(alert);
            Dialog found;
            // TryGet matches the exact type only: a request for the base Dialog type finds
            // nothing, and a dialog that is showing is no longer handed out.
            Assert.True(service.TryGet(typeof(AlertDialog), out found));
            Assert.Same(alert, found);
            Assert.False(service.TryGet(typeof(Dialog), out found));
            alert.Show();
            Assert.False(service.TryGet(typeof(AlertDialog), out found));

            service.Add(alert);
            // No frame runs between the Add and this check, so the frame count in the warning is
            // still the current one.
            Assert.Contains("Warning: #" + Time.frameCount + " [DialogService] Dialog.Alert(Clone) is already existed!", Output);
            service.Remove(alert);
            // Removing twice logs the missing-dialog warning on the second call.
            service.Remove(alert);
            Assert.Contains("Dialog.Alert(Clone) is not existed!", Output);
        }

        [Fact]
        public void NavigationStopsTheSoundForIntroGameplayAndOutroButNotForShopOrCredit()
        {
            // For each site the gameplay music is started again, and every frame until that
            // scene's next load is checked for all sources being silent. The flag is ORed, so one
            // silent frame counts. Intro, Gameplay and Outro must stop the sound; Shop and Credit
            // must not.
            foreach (NavigationSite site in new[] { NavigationSite.Shop, NavigationSite.Credit, NavigationSite.Intro, NavigationSite.Gameplay, NavigationSite.Outro })
            {
                AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue("BGM.Gameplay"));
                string loaded = "[scene] " + (int)site + " loaded";
                // The load count is taken first so a previous visit to the same scene cannot end
                // the wait.
                int loads = Occurrences(loaded);
                bool silenced = false;
                NavigationService.Instance.Redirect((int)site);
                RunUntil(() =>
                {
                    silenced |= !Sources().Any(s => s.isPlaying);
                    return Occurrences(loaded) > loads;
                });
                Assert.Equal(site != NavigationSite.Shop && site != NavigationSite.Credit, silenced);
            }
        }

        [Fact]
        public void InterstitialThatIsNotLoadedOnlyLogs()
        {
            AdsService.Instance.ShowInterstitial();
            // The first call shows the loaded ad, and the second finds none ready and only logs;
            // one frame later an interstitial is ready again.
            AdsService.Instance.ShowInterstitial();
            Assert.Equal(1, Occurrences("[ads] interstitial shows"));
            Assert.Contains("[AdsService] Interstitial is not ready yet.", Output);

            Engine.Frame();
            AdsService.Instance.ShowInterstitial();
            Assert.Equal(2, Occurrences("[ads] interstitial shows"));
        }

        [Fact]
        public void FighterPanelsHealTheirFighterAndRaiseItsStatsByTen()
        {
            Play();
            GameObject.Find("Ally").GetComponent<Character>().UnderAttack(30);
            Tap("Ally Panel");
            // The ally panel heals fully and adds 10 to maximum health, attack and defense: 100
            // becomes 110, attack 20 becomes 30.
            Assert.Equal(new[] { "110", "( 110 )", "30", "15" }, new[] { "Ally Health", "Ally Max Health", "Ally Attack", "Ally Defense" }.Select(Text));

            // Trimming turns "( 110 )" into "110"; the foe's panel must then raise each stat by 10
            // and refill health to the new maximum.
            int[] foe = new[] { "Foe Max Health", "Foe Attack", "Foe Defense" }.Select(n => int.Parse(Text(n).Trim('(', ')', ' '))).ToArray();
            Tap("Foe Panel");
            Assert.Equal((foe[0] + 10).ToString(), Text("Foe Health"));
            Assert.Equal(new[] { foe[1] + 10, foe[2] + 10 }, new[] { Number("Foe Attack"), Number("Foe Defense") });
        }

        private void Buy(string product)
        {
            // Every purchase is confirmed through the alert's Positive button.
            Tap(product);
            Tap("Positive");
        }

        [Fact]
        public void AnUnpaidPurchaseFailsAndChangesNoCoins()
        {
            Tap("Shop");
            RunUntil(() => GameObject.Find("Shop Canvas") != null);
            Tap("4000 Coins");
            Assert.Equal("Purchase Failed.", Alert());
            // With billing not paying, no coin total is stored, so reading the key returns the
            // default -1.
            Assert.Equal(-1, PlayerPrefs.GetInt("IAP.TotalCoins", -1));
        }

        [Fact]
        public void PaidPurchasesAddCoinsAndRemoveTheAds()
        {
            // Makes the billing side complete payments for the rest of this test.
            AppStore.Billing.Pays = true;
            Tap("Shop");
            RunUntil(() => GameObject.Find("Shop Canvas") != null);
            Tap("250 Coins");
            Assert.Equal("Purchase Completed.", Alert());
            Tap("Positive");
            Buy("1800 Coins");
            Buy("4000 Coins");
            // The three coin packs add up: 250 + 1800 + 4000 = 6050 saved coins.
            Assert.Equal(250 + 1800 + 4000, PlayerPrefs.GetInt("IAP.TotalCoins", 0));

            Buy("Remove Ads");
            Assert.Equal(1, PlayerPrefs.GetInt("IAP.RemoveAds", 0));
            Tap("Back");
            RunUntil(() => GameObject.Find("Intro Canvas") != null);
            DatabaseService.Instance.Characters["Crabby"].BasicHealth = 1;
            // After Remove Ads, a whole run up to defeat must log no new banner lines and no
            // interstitial.
            int banners = Occurrences("[ads] banner");
            Play();
            FinishFight("Defeat");
            Tap("Outcome");
            Assert.Equal(banners, Occurrences("[ads] banner"));
            Assert.DoesNotContain("[ads] interstitial shows", Output);
            Assert.Equal("Congratulation\nYou survived 0 days!", Text("Summary Message"));
        }
}
}
