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

        /// <summary>
        /// Every tap on the product area goes through the hitbox to OnClicked.
        /// </summary>
        private void Awake()
        {
            hitbox.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {

        }
    }
}
