/*
 * Represents one pickable slot that hides a reward. It starts closed and passes clicks on only
 * while closed. On Open it plays the reveal animation, chooses a sprite for the reward type and
 * shows the signed amount. Pooling works through activation: Recycle deactivates the object, which
 * makes IsReadyForReuse true, and Reuse reactivates it and closes it as a free slot.
 * IsPaymentRequired decides which closed animation Close plays, so it must be set before Close is
 * called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Selvovex;
using Selvovex.Audio;
using Selvovex.IO;

namespace Selvovex.Crabby.Gameplay
{
    public class Item : MonoBehaviour, IReusable
    {
        [SerializeField]
        private Button          hitbox;
        [SerializeField]
        private Animator        animator;
        [SerializeField]
        private Image           image;
        [SerializeField]
        private TextMeshProUGUI value;
        [SerializeField]
        private Transform       paymentRequiredGroup;

        private ItemState       state;

        public event Action     Clicked;
        /// <summary>
        /// The active flag doubles as the pool flag, so no other field needs resetting to mark an
        /// item free.
        /// </summary>
        public bool             IsReadyForReuse { get { return !gameObject.activeSelf; } }
        public ItemState        State { get { return state; } set { state = value; } }
        public Reward           Reward;
        public bool             IsPaymentRequired;

        /// <summary>
        /// This matches Reward.Invalid, the amount given to rewards that have no number to show.
        /// </summary>
        public const int        Invalid = int.MinValue;
        public const string     AnimationOpen = "Open";
        public const string     AnimationCloseFree = "Close Free";
        public const string     AnimationClosePaymentRequired = "Close PaymentRequired";
        
        public const string     SpriteNoReward = "Gameplay.Reward.None";
        public const string     SpriteHealthPotion = "Gameplay.Reward.HealthPotion";
        public const string     SpriteHealthUpgrade = "Gameplay.Reward.HealthUpgrade";
        public const string     SpriteAttackUpgrade = "Gameplay.Reward.AttackUpgrade";
        public const string     SpriteDefenseUpgrade = "Gameplay.Reward.DefenseUpgrade";
        public const string     SpriteCoin = "Gameplay.Reward.Coin";

        public const string     SfxItemOpen = "SFX.Item.Open";

        private void Awake()
        {
            State = ItemState.Close;
            // Listen user input
            hitbox.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            // Once the item is open, further clicks are swallowed, so a revealed reward cannot be
            // picked twice.
            if (State == ItemState.Open)
            {
                return;
            }

            if (Clicked != null)
            {
                Clicked();
            }
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
        }

        public void Reuse()
        {
            gameObject.SetActive(true);
            IsPaymentRequired = false;
            Close();
        }

        [ContextMenu("Open")]
        public void Open()
        {
            State = ItemState.Open;
            animator.Play(AnimationOpen);
            switch (Reward.Type)
            {
                case RewardType.None:           image.sprite = AssetLibrary.Instance.Sprites[SpriteNoReward]; break;
                case RewardType.HealthPotion:   image.sprite = AssetLibrary.Instance.Sprites[SpriteHealthPotion]; break;
                case RewardType.HealthUpgrade:  image.sprite = AssetLibrary.Instance.Sprites[SpriteHealthUpgrade]; break;
                case RewardType.AttackUpgrade:  image.sprite = AssetLibrary.Instance.Sprites[SpriteAttackUpgrade]; break;
                case RewardType.DefenseUpgrade: image.sprite = AssetLibrary.Instance.Sprites[SpriteDefenseUpgrade]; break;
                case RewardType.Coin:           image.sprite = AssetLibrary.Instance.Sprites[SpriteCoin]; break;
                // A RewardType not listed above clears the sprite instead of keeping the previous
                // reward's image.
                default: image.sprite = null; break;
            }
            
            // The label is hidden only for Invalid. The format "+#;-#;0" prints positives with a
            // plus sign, negatives with a minus and zero as "0", so 2 shows "+2" and -1 shows
            // "-1".
            value.enabled = Reward.Value == Invalid ? false : true;
            value.text = Reward.Value.ToString("+#;-#;0");
            // Exclude health potion(Invalid) and zero
            value.color = Math.Sign(Reward.Value) == 1 ? Color.white : Color.red;
            
            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxItemOpen));
        }

        [ContextMenu("Close")]
        public void Close()
        {
            State = ItemState.Close;
            // Reuse clears IsPaymentRequired before calling this method, so a recycled slot closes
            // as free unless the flag is set again first.
            if (!IsPaymentRequired)
            {
                animator.Play(AnimationCloseFree);
            }
            else
            {
                animator.Play(AnimationClosePaymentRequired);
            }
        }
    }
}
