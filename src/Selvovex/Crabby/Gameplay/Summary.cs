/*
 * Final summary screen whose message text is exposed for other code to fill, with a pulsing hint.
 * A click disables the hitbox and redirects navigation to the outro site.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Selvovex;
using Selvovex.Navigation;

namespace Selvovex.Crabby.Gameplay
{
    public class Summary : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup     canvasGroup;
        [SerializeField]
        private Button          hitbox;
        [SerializeField]
        private TextMeshProUGUI message;
        [SerializeField]
        private TextMeshProUGUI hint;

        public TextMeshProUGUI  Message { get { return message; } }

        private void Awake()
        {
            hitbox.onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            // Unavailable after clicked
            hitbox.enabled = false;
            NavigationService.Instance.Redirect((int)NavigationSite.Outro);
        }

        private void Update()
        {
            // Flashing hint
            var color = hint.color;
            // The formula 0.5 + sin(πt)/2 swings alpha between 0 and 1 every two seconds: alpha is
            // 1 at t = 0.5 and 0 at t = 1.5.
            color.a = 0.5f + (Mathf.Sin(Time.time * Mathf.PI) / 2.0f);
            hint.color = color;
        }
    }
}
