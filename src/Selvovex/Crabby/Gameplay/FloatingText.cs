/*
 * A pooled floating UI label. Reuse claims it and resets the leftovers of its last display, then
 * SetMessage and SetAnchoredPosition fill it in. Show waits the given time, then drifts the text
 * up 20 units while fading it out over one second, and Recycle deactivates it two seconds later.
 * IsReusable is the flag that marks a label as free.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex.Crabby.Gameplay
{
    public class FloatingText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI message;

        private float duration;
        public bool IsReusable;

        public void SetAnchoredPosition(Vector2 position)
        {
            // Throws a NullReferenceException if the transform is not a RectTransform, because the
            // cast then yields null.
            var rectTransform = this.transform as RectTransform;
            rectTransform.anchoredPosition = position;
        }

        public void SetMessage(string value, Color color)
        {
            this.message.text = value;
            this.message.color = color;
        }

        public void Recycle()
        {
            this.IsReusable = true;
            this.gameObject.SetActive(false);
        }

        public void Reuse()
        {
            this.IsReusable = false;
            // Restores the alpha and position that the previous Display faded and moved.
            this.message.CrossFadeAlpha(1f, 0f, false);
            this.message.transform.localPosition = Vector3.zero;
            this.gameObject.SetActive(true);
        }

        public void Show(float duration)
        {
            this.duration = duration;
            this.StartCoroutine(this.Display());
        }

        private IEnumerator Display()
        {
            yield return new WaitForSeconds(this.duration);

            iTween.MoveTo(this.message.gameObject, iTween.Hash(
                "position", this.message.transform.localPosition + Vector3.up * 20,
                "islocal", true,
                "time", 1f,
                "easetype", iTween.EaseType.easeOutQuad));

            this.message.CrossFadeAlpha(0f, 1f, false);

            // Outlasts the one-second move and fade before recycling. Deactivating the object in
            // Recycle also stops this coroutine.
            yield return new WaitForSeconds(2f);

            this.Recycle();
        }
    }
}
