/*
 * Wraps an Animator's Default state with play and stop controls, and passes a completion callback
 * on as a C# event.
 */
using System;
using UnityEngine;

namespace Selvovex.Crabby.Gameplay
{
    public class VerusBox : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup     canvasGroup;
        [SerializeField]
        private Animator        animator;

        public event Action     AnimationCompleted;

        public const string     AnimationDefault = "Default";

        public void Play(float speed = 1)
        {
            // Layer -1 with normalized time 0 restarts the state from its first frame on every
            // call. Stop does the same and then freezes the state with speed 0.
            animator.Play(AnimationDefault, -1, 0);
            animator.speed = speed;
        }
        
        public void Stop()
        {
            animator.Play(AnimationDefault, -1, 0);
            animator.speed = 0;
        }

        public void OnAnimationCompleted()
        {
            if (AnimationCompleted != null)
            {
                AnimationCompleted();
            }
        }
    }
}
