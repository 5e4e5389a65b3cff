/*
 * Switches between scenes loaded additively and covers each switch with the transition's mist
 * animation. The first Redirect loads its scene at once. Each later one stores the target and
 * starts the transition, whose EnterCompleted handler stops audio for some targets, unloads the
 * current scene, loads the stored one and starts the leave animation. The only state is the two
 * indices, which hold scene build indices, with -1 meaning none.
 */
using Selvovex.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Selvovex.Navigation
{
    /// <summary>
    /// The service for switching back and forth between game pages.
    /// </summary>
    public class NavigationService : MonoSingleton<NavigationService>
    {
        /// <summary>
        /// NavigationService constructor.
        /// </summary>
        public NavigationService()
            : base()
        {
        }

        [SerializeField]
        private Transition transition = null;

        protected override void Awake()
        {
            base.Awake();

            // The transition must be assigned in the inspector. These subscriptions make the scene
            // swap happen once the mist fully covers the screen.
            this.transition.EnterCompleted += OnTransitionEnterCompleted;
            this.transition.LeaveCompleted += OnTransitionLeaveCompleted;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unsubscribes so the transition no longer calls into this destroyed service.
            this.transition.EnterCompleted -= OnTransitionEnterCompleted;
            this.transition.LeaveCompleted -= OnTransitionLeaveCompleted;
        }

        private const int NotValid = -1;

        private int currentSceneIndex = NotValid;
        private int nextSceneIndex = NotValid;

        /// <summary>
        /// Call this method to switch to a game page.
        /// </summary>
        public void Redirect(int sceneIndex)
        {
            // With nothing loaded yet, the scene loads straight away with no transition; for
            // example, Redirect(2) as the first call loads build index 2 immediately.
            if (this.currentSceneIndex == NotValid)
            {
                this.currentSceneIndex = sceneIndex;

                SceneManager.LoadSceneAsync(this.currentSceneIndex, LoadSceneMode.Additive);
            }
            else
            {
                // A second Redirect before the enter animation ends overwrites this target and
                // restarts the animation, so only the last target gets loaded.
                this.nextSceneIndex = sceneIndex;

                this.transition.Enter();
            }
        }

        private void OnTransitionEnterCompleted()
        {
            // Audio stops only when the target is the intro, gameplay or outro scene; going to the
            // shop or credit scene keeps the current audio playing.
            switch ((NavigationSite)this.nextSceneIndex)
            {
                case NavigationSite.Intro:
                    AudioPlayer.Instance.StopAll();
                    break;
                case NavigationSite.Gameplay:
                    AudioPlayer.Instance.StopAll();
                    break;
                case NavigationSite.Outro:
                    AudioPlayer.Instance.StopAll();
                    break;
            }

            if (this.currentSceneIndex != NotValid)
            {
                SceneManager.UnloadSceneAsync(this.currentSceneIndex);
            }

            if (this.nextSceneIndex != NotValid)
            {
                // The target becomes current, and the pending slot is cleared so that it is empty
                // until the next Redirect.
                this.currentSceneIndex = this.nextSceneIndex;
                this.nextSceneIndex = NotValid;

                SceneManager.LoadSceneAsync(this.currentSceneIndex, LoadSceneMode.Additive);
            }

            // The leave animation starts while the new scene is still loading asynchronously.
            this.transition.Leave();
        }

        private void OnTransitionLeaveCompleted()
        {
        }
    }
}
