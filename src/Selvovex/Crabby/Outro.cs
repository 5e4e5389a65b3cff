/*
 * Shows the end screen. On Awake it binds the canvas to the main camera and opens the shared alert
 * dialog, which asks whether to retry, and Start plays the outro sound effect. YES redirects to
 * the gameplay scene and NO to the intro, and each then hides the dialog.
 */
using Selvovex.Audio;
using Selvovex.Navigation;
using UnityEngine;

namespace Selvovex.Crabby
{
    public class Outro : MonoBehaviour
    {
        [SerializeField]
        private Canvas canvas = null;

        private const string AlertDialogMessage = "Do you want to Retry?";
        private const string SfxOutro = "SFX.Outro";

        private void Awake()
        {
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "UI";

            Dialog dialog = null;

            // The alert dialog is looked up in the dialog service and is created and registered
            // only on first use, so the shop screen shares the same instance.
            if (DialogService.Instance.TryGet (typeof(AlertDialog), out dialog) == false)
            {
                dialog = AlertDialog.Create();
                DialogService.Instance.Add(dialog);
            }

            // Reset comes before setting the message and buttons, since the reused dialog may
            // still carry an earlier screen's setup.
            dialog.Reset();

            (dialog as AlertDialog).SetMessage(AlertDialogMessage);
            (dialog as AlertDialog).SetPositiveButton("YES", () =>
            {
                NavigationService.Instance.Redirect((int)NavigationSite.Gameplay);

                dialog.Hide();
            });

            (dialog as AlertDialog).SetNegativeButton("NO", () =>
            {
                NavigationService.Instance.Redirect((int)NavigationSite.Intro);

                dialog.Hide();
            });

            dialog.Show();
        }

        private void Start()
        {
            AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxOutro));
        }
    }
}
