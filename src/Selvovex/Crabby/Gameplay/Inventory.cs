/*
 * Manages a pooled grid of twelve item slots. Restock fills the grid with fresh random rewards,
 * CleanOut deactivates every slot, and RevealAll opens the slots still closed. Repeated restocks
 * reuse deactivated items before instantiating new ones. Item clicks come back by list index and
 * are raised again as ItemClicked. A free-pick count of zero from the messaging system turns the
 * slots still closed into paid ones.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Selvovex;
using Selvovex.Messaging;

namespace Selvovex.Crabby.Gameplay
{
    public class Inventory : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private GameObject  itemReference;
        [SerializeField]
        private Transform   itemsGroup;

        private List<Item> items;

        /// <summary>
        /// Setting both flags together makes the panel ignore clicks and also stop catching
        /// raycasts meant for what lies beneath it.
        /// </summary>
        public bool IsInteractable
        {
            get { return canvasGroup.interactable; }
            set
            {
                canvasGroup.interactable = value;
                canvasGroup.blocksRaycasts = value;
            }
        }

        public event Action<Item> ItemClicked;

        private const int Zero = 0;
        private const int NumOfItems = 12;

        private void Awake()
        {
            items = new List<Item>();
            MPI.Instance.StartListening(MessageType.NumberOFreefPicks, OnNumberOfFreePicksUpdated);
        }

        private void OnDestroy()
        {
            MPI.Instance.StopListening(MessageType.NumberOFreefPicks, OnNumberOfFreePicksUpdated);
        }

        private void OnNumberOfFreePicksUpdated(ValueType value)
        {
            // Displace those closed
            if ((int)value == Zero)
            {
                // Only closed items change; opened ones keep their revealed state.
                // IsPaymentRequired is set before Close so that Close plays the paid closed
                // animation.
                var items = this.items.FindAll(i => i.State == ItemState.Close);
                foreach (var i in items)
                {
                    i.IsPaymentRequired = true;
                    i.Close();
                }
            }
        }

        public void Restock()
        {
            for (int i = 0; i < NumOfItems; i++)
            {
                // The click closure below captures index, which equals the position that Add gives
                // the new item. A reused item therefore keeps reporting the position it was
                // created at.
                var index = items.Count;
                var inactive = items.Find(r => r.IsReadyForReuse == true);
                if (inactive == null)
                {
                    var go = Instantiate(itemReference, itemsGroup);
                    go.name = string.Format("Item [{0}]", index);
                    inactive = go.GetComponent<Item>();
                    inactive.Clicked += () => OnItemClicked(index);
                    items.Add(inactive);
                }
                // Generate reward
                var type = (RewardType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(RewardType)).Length);
                // The int form of Random.Range above excludes its upper bound, so each declared
                // RewardType position is equally likely. The Reward constructor then rolls the
                // amount.
                inactive.Reward = new Reward(type);
                // Activate
                inactive.Reuse();
            }
        }

        /// <summary>
        /// Deactivated items report IsReadyForReuse, so the next Restock takes them from the pool
        /// instead of instantiating new ones.
        /// </summary>
        public void CleanOut()
        {
            // Discard all
            items.ForEach(i => i.Recycle());
        }

        private void OnItemClicked(int index)
        {
            // Slots are only ever added to the list, so the index captured at creation still
            // points at the clicked item.
            Debug.LogFormat("[Stage] {0} on clicked. (Reward - Type: {1}, Amount: {2})", items[index].name, items[index].Reward.Type, items[index].Reward.Value);
            if (ItemClicked != null)
            {
                ItemClicked(items[index]);
            }
        }

        public void RevealAll()
        {
            var items = this.items.FindAll(i => i.State == ItemState.Close);
            items.ForEach(i => i.Open());
        }
    }
}
