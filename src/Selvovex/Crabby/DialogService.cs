/*
 * Keeps a registry of dialogs parented under one canvas so they can be reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Selvovex.Crabby
{
  public class DialogService : MonoSingleton<DialogService>
  {
    [SerializeField]
    private Canvas canvas;

    private List<Dialog> dialogs;

    protected override void Awake()
    {
      base.Awake();

      dialogs = new List<Dialog>();
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass does not match its base type. Only inactive
    /// dialogs are returned, which means a dialog that is currently shown is never handed out
    /// twice.
    /// </summary>
    public bool TryGet(Type type, out Dialog dialog)
    {
      dialog = dialogs.Find(d => d.GetType() == type && !d.gameObject.activeSelf);

      return dialog != null;
    }

    public void Add(Dialog dialog)
    {
      if (dialogs.Contains(dialog))
      {
        Debug.LogWarningFormat("#{0} [{1}] {2} is already existed!", Time.frameCount, gameObject.name, dialog.name);

        return;
      }

      // Sibling index 0 puts the dialog first under the canvas, so it is drawn behind the canvas's
      // other children.
      dialog.transform.SetParent(canvas.transform, false);
      dialog.transform.SetSiblingIndex(0);

      dialogs.Add(dialog);
    }

    /// <summary>
    /// Removing a dialog only takes it out of the list. Its parent and active state are not
    /// changed.
    /// </summary>
    public void Remove(Dialog dialog)
    {
      if (dialogs.Contains(dialog))
      {
        dialogs.Remove(dialog);
      }
      else
      {
        Debug.LogWarningFormat("#{0} [{1}] {2} is not existed!", Time.frameCount, gameObject.name, dialog.name);

        return;
      }
    }
  }
}
