/*
 * Runs the shop screen and receives the results of app store purchases, which Product passes to
 * the store as its success and failure callbacks. A completed purchase is matched by product id:
 * the remove-ads product stores a flag, and each of three coin packages adds its coins to a
 * running total kept in PlayerPrefs. Either outcome then shows the shared alert dialog with a
 * result message and an OK button that hides it. The back button returns to the intro scene.
 */
using Selvovex.Navigation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex.Crabby
{
    public class Shop : MonoBehaviour
    {
        [SerializeField]
        private Canvas canvas = null;

        [SerializeField]
        private TextMeshProUGUI hint = null;

        [SerializeField]
        private Button backButton = null;

        /// <summary>
        /// PlayerPrefs has no boolean type, so flags are stored as these ints.
        /// </summary>
        private const int False = 0;
        private const int True = 1;

        private const string RemoveAdsId = "com.selvovex.crabby.removeads";
        private const string CoinPackage1Id = "com.selvovex.crabby.coin1";
        private const string CoinPackage2Id = "com.selvovex.crabby.coin2";
        private const string CoinPackage3Id = "com.selvovex.crabby.coin3";
        
        private const string IAPRemoveAds = "IAP.RemoveAds";
        private const string IAPTotalCoins = "IAP.TotalCoins";

        private const string PurchaseCompletedMessage = "Purchase Completed.";
        private const string PurchaseFailedMessage = "Purchase Failed.";

        /// <summary>
        /// Coins credited per purchase of each package, matching the package ids above in order.
        /// </summary>
        private const int EarnPerPurchaseCoinPackage1 = 250;
        private const int EarnPerPurchaseCoinPackage2 = 1800;
        private const int EarnPerPurchaseCoinPackage3 = 4000;

        private void Awake()
        {
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "UI";
            
            backButton.onClick.AddListener(OnBackButtonClicked);
        }

        private void OnBackButtonClicked()
        {
            NavigationService.Instance.Redirect((int)NavigationSite.Intro);
        }

        /// <summary>
        /// Called with the purchased product id. An id that matches no case changes no stored
        /// value, but the completed message is still shown.
        /// </summary>
        public void OnPurchaseCompleted(string id)
        {
            switch(id)
            {
                case RemoveAdsId:
                    // The flag is only ever set here; nothing in this class clears it.
                    PlayerPrefs.SetInt(IAPRemoveAds, True);
                    break;
                case CoinPackage1Id:
                    // Reads the stored total, treating a missing key as 0, and writes it back
                    // raised by the package amount; for example, 100 stored coins plus package 2
                    // becomes 1900.
                    PlayerPrefs.SetInt(IAPTotalCoins, PlayerPrefs.GetInt(IAPTotalCoins, 0) + EarnPerPurchaseCoinPackage1);
                    break;
                case CoinPackage2Id:
                    PlayerPrefs.SetInt(IAPTotalCoins, PlayerPrefs.GetInt(IAPTotalCoins, 0) + EarnPerPurchaseCoinPackage2);
                    break;
                case CoinPackage3Id:
                    PlayerPrefs.SetInt(IAPTotalCoins, PlayerPrefs.GetInt(IAPTotalCoins, 0) + EarnPerPurchaseCoinPackage3);
                    break;
            }

            Dialog dialog = null;

            // Gets or creates the same shared alert dialog that the outro uses, then resets and
            // refills it for this message.
            if (DialogService.Instance.TryGet(typeof(AlertDialog), out dialog) == false)
            {
                dialog = AlertDialog.Create();
                DialogService.Instance.Add(dialog);
            }

            dialog.Reset();

            (dialog as AlertDialog).SetMessage(PurchaseCompletedMessage);
            (dialog as AlertDialog).SetPositiveButton("OK", () =>
            {
                dialog.Hide();
            });

            dialog.Show();
        }

        /// <summary>
        /// Shows the failure message only; no stored value changes.
        /// </summary>
        public void OnPurchaseFailed()
        {
            Dialog dialog = null;

            if (DialogService.Instance.TryGet(typeof(AlertDialog), out dialog) == false)
            {
                dialog = AlertDialog.Create();
                DialogService.Instance.Add(dialog);
            }

            dialog.Reset();
            
            (dialog as AlertDialog).SetMessage(PurchaseFailedMessage);
            (dialog as AlertDialog).SetPositiveButton("OK", () =>
            {
                dialog.Hide();
            });

            dialog.Show();
        }
    }
}
