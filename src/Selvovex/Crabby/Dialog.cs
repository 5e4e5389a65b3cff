/*
 * Base class for dialogs: showing and hiding toggle the GameObject, and Reset is a hook that
 * subclasses override.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Selvovex.Crabby
{
  public class Dialog : MonoBehaviour
  {
    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    public virtual void Reset() { }
  }
}
