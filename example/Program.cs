using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays the engine's part: loads the first scene, runs the frames, and reads the player's commands,
    /// one a line, until its input ends: "click NAME" taps a button, "wait SECONDS" runs game time.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            SceneManager.LoadSceneAsync(0, LoadSceneMode.Additive);
            Engine.Run(1f);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                float seconds;
                if (words[0] == "click" && words.Length == 2)
                {
                    try
                    {
                        Tap(words[1]);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Engine.Run(seconds);
                }
                else if (words[0].Length > 0)
                {
                    Console.WriteLine("Unknown command: {0} (click NAME, wait SECONDS)", line.Trim());
                }
            }
        }

        /// <summary>
        /// Taps the button on the active object of that name, or the one under it, as a finger would:
        /// only where the button is enabled and interactable and no canvas group above it turns
        /// interaction or raycasts off. A tap that cannot land says so.
        /// </summary>
        public static bool Tap(string name)
        {
            GameObject target = GameObject.Find(name);
            Button button = target == null ? null : FindButton(target.transform);
            string refusal = target == null ? "nothing is there" : button == null ? "it has no button" : !button.enabled || !button.interactable ? "the button is off" : null;
            for (Transform t = refusal == null ? button.transform : null; refusal == null && t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    refusal = "taps do not reach it";
                }
            }
            if (refusal != null)
            {
                Console.WriteLine("The tap on {0} cannot land: {1}.", name, refusal);
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        private static Button FindButton(Transform transform)
        {
            Button button = transform.gameObject.activeInHierarchy ? transform.GetComponent<Button>() : null;
            for (int i = 0; button == null && i < transform.childCount; i++)
            {
                button = FindButton(transform.GetChild(i));
            }
            return button;
        }
    }
}
