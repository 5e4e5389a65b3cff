using AppStore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex.Crabby
{
    public class Product : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI description = null;

        [SerializeField]
        private TextMeshProUGUI cost = null;

        [SerializeField]
        private Button hitbox = null;

        [SerializeField]
        private string productId = null;

        [SerializeField]
        private Shop shop = null;

        /// <summary>
        /// Every tap on the product area goes through the hitbox to OnClicked.
        /// </summary>
        private void Awake()
        {
            hitbox.onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// Buys the product from the app store, which answers through one of the shop's two methods.
        /// </summary>
        private void OnClicked()
        {
            Billing.Purchase(productId, shop.OnPurchaseCompleted, shop.OnPurchaseFailed);
        }
    }
}
