/*
 * Animates a banner open to 80 units high over 0.25 s, holds it for the requested time, then
 * collapses it to zero in another 0.25 s.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Selvovex.Crabby.Gameplay
{
  public class Announcement : MonoBehaviour
  {
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private TextMeshProUGUI message;

    /// <summary>
    /// The hold time passed to Open. It is separate from the constant Duration, which sets the
    /// animation length.
    /// </summary>
    float duration;

    const float Height = 80f;
    const float Zero = 0f;
    const float Duration = 2f;

    public void SetMessage(string value)
    {
      message.text = value;
    }

    /// <summary>
    /// Stopping coroutines first cancels a pending close, so a new message restarts the full open,
    /// hold and close cycle.
    /// </summary>
    public void Open(float duration)
    {
      this.duration = duration;

      StopAllCoroutines();
      StartCoroutine(Expand());
    }

    private IEnumerator Expand()
    {
      canvasGroup.alpha = 1f;

      RectTransform rect = transform as RectTransform;

      float from = rect.sizeDelta.y;
      // iTween calls OnHeightUpdated by name on each step, so the string must match that method's
      // name. The tween starts from the current height, so an open that interrupts a collapse
      // continues smoothly from there.
      iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", Height, "time", Duration / 8, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnHeightUpdated"));

      yield return new WaitForSeconds(Duration / 8);

      yield return new WaitForSeconds(duration);

      Close();
    }

    public void Close()
    {
      StopAllCoroutines();
      StartCoroutine(Collapse());
    }

    private IEnumerator Collapse()
    {
      RectTransform rect = transform as RectTransform;

      float from = rect.sizeDelta.y;
      iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", Zero, "time", Duration / 8, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnHeightUpdated"));

      yield return new WaitForSeconds(Duration / 8);
    }

    private void OnHeightUpdated(float value)
    {
      RectTransform rect = transform as RectTransform;

      rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);
    }
  }
}
