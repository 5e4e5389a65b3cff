/*
 * Runs the title screen. On Awake it binds its canvas to the main camera on the UI sorting layer,
 * sets the camera's orthographic size and wires four buttons. Three of the buttons redirect
 * through the navigation service to the gameplay, shop and credit scenes, and the hitbox plays the
 * animator's Enter state. Start then plays the intro music cue taken from the sound library.
 */
using Selvovex.Audio;
using Selvovex.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex.Crabby
{
    public class Intro : MonoBehaviour
    {
        [SerializeField]
        private Canvas canvas = null;

        [SerializeField]
        private Animator animator = null;

        [SerializeField]
        private Button playButton = null;

        [SerializeField]
        private Button shopButton = null;

        [SerializeField]
        private Button creditButton = null;

        [SerializeField]
        private Button hitbox = null;

        private const string BgmIntro = "BGM.Intro";
        private const string AnimationDefault = "Default";
        private const string AnimationEnter = "Enter";

        private void Awake()
        {
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "UI";

            // The main camera is shared, so this size stays in effect for scenes loaded after this
            // one unless they set their own.
            Camera.main.orthographicSize = 80.0f;

            playButton.onClick.AddListener(OnPlayButtonClicked);
            shopButton.onClick.AddListener(OnShopButtonClicked);
            creditButton.onClick.AddListener(OnCreditButtonClicked);
            hitbox.onClick.AddListener(OnClicked);
        }

        private void OnPlayButtonClicked()
        {
            // The enum value is cast to int because Redirect takes a scene build index.
            NavigationService.Instance.Redirect((int)NavigationSite.Gameplay);
        }

        private void OnShopButtonClicked()
        {
            NavigationService.Instance.Redirect((int)NavigationSite.Shop);
        }

        private void OnCreditButtonClicked()
        {
            NavigationService.Instance.Redirect((int)NavigationSite.Credit);
        }

        private void OnClicked()
        {
            animator.Play(AnimationEnter);
        }

        private void Start()
        {
            // The cue is looked up by name in the sound library, and the result is handed to the
            // audio player.
            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(BgmIntro));
        }
    }
}
