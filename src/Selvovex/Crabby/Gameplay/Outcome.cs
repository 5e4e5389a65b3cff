/*
 * Shows the end-of-fight overlay. Show plays a victory or defeat animation with its sound and
 * fades the panel in; a click on the hitbox fades it out and raises Clicked. Each fade is a
 * coroutine that moves the canvas alpha linearly from its current value to the target over half a
 * second. Starting either fade stops any fade already running, so a quick Show then Hide never has
 * two coroutines pulling alpha in opposite directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Selvovex;
using Selvovex.Audio;

namespace Selvovex.Crabby.Gameplay
{
    public class Outcome : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup     canvasGroup;
        [SerializeField]
        private Animator        animator;
        [SerializeField]
        private Button          hitbox;
        [SerializeField]
        private TextMeshProUGUI hint;

        public bool             IsInteractable
        {
            get { return canvasGroup.interactable; }
            set
            {
                canvasGroup.interactable = value;
                canvasGroup.blocksRaycasts = value;
            }
        }

        public event Action     Clicked;

        private const string    AnimationVictory = "Victory";
        private const string    AnimationDefeat = "Defeat";
        private const string    AnimationEmpty = "Empty";

        private const string    SfxVictory = "SFX.Victory";
        private const string    SfxDefeat = "SFX.Defeat";

        private void Awake()
        {
            IsInteractable = false;
            hitbox.onClick.AddListener(OnClicked);
        }

        private void OnDestroy()
        {
            hitbox.onClick.RemoveListener(OnClicked);
        }

        private void OnClicked()
        {
            // Hide runs before Clicked is raised, so listeners find the panel already
            // non-interactable and fading.
            Hide();
            if (Clicked != null)
            {
                Clicked();
            }
        }

        public void Show(FightResult result)
        {
            IsInteractable = true;
            // A result other than Victory or Defeat plays no animation or sound, but the panel
            // still fades in.
            switch (result)
            {
                case FightResult.Victory:
                    animator.Play(AnimationVictory);
                    AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxVictory));
                    break;
                case FightResult.Defeat:
                    animator.Play(AnimationDefeat);
                    AudioPlayer.Instance.Play(SoundLibrary.Instance.GetCue(SfxDefeat));
                    break;
            }
            // Overlay the screen
            StopAllCoroutines();
            StartCoroutine(FadeIn());
        }

        private IEnumerator FadeIn()
        {
            var time = 0f;
            var duration = 0.5f;
            var from = canvasGroup.alpha;
            var to = 1f;
            // This is the rate per second that covers the remaining distance in the given
            // duration. From alpha 0.2 it is (1 - 0.2) / 0.5 = 1.6 per second, and it is 0 when
            // the panel is already fully shown.
            var interval = (to - from) / duration;            
            while (time <= duration)
            {
                canvasGroup.alpha += interval * Time.deltaTime;
                time += Time.deltaTime;
                yield return null;
            }
            // Frame-by-frame steps rarely add up to exactly the target, so alpha is pinned to the
            // target once the loop ends.
            canvasGroup.alpha = to;
        }

        public void Hide()
        {
            IsInteractable = false;
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        private IEnumerator FadeOut()
        {
            var time = 0f;
            var duration = 0.5f;
            var from = canvasGroup.alpha;
            var to = 0f;
            var interval = (to - from) / duration;            
            while (time <= duration)
            {
                canvasGroup.alpha += interval * Time.deltaTime;
                time += Time.deltaTime;
                yield return null;
            }
            canvasGroup.alpha = to;
            // Returning the animator to the empty state after the fade leaves no result graphic
            // showing for the next Show.
            animator.Play(AnimationEmpty);
        }
    }
}
