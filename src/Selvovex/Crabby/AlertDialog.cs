/*
 * Drives a pooled alert prefab with a header, a body and two buttons. Each section or button is
 * shown only when its text is non-empty. Button clicks are forwarded to PositiveClicked and
 * NegativeClicked. Listeners passed to the button setters build up until Reset removes all of them
 * and restores the default buttons: OK only, with no negative button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex.Crabby
{
  public class AlertDialog : Dialog
  {
    [SerializeField]
    private Transform header;
    [SerializeField]
    private Transform body;
    [SerializeField]
    private Transform footer;

    [SerializeField]
    private Text subject;
    [SerializeField]
    private Text message;

    [SerializeField]
    private Button positive;
    [SerializeField]
    private Button negative;

    [SerializeField]
    private Text positiveMessage;
    [SerializeField]
    private Text negativeMessage;

    public const string ReferenceKey = "Dialog.Alert";
    public const string DefaultPositiveMessage = "OK";
    /// <summary>
    /// A null label makes SetNegativeButton hide the negative button.
    /// </summary>
    public const string DefaultNegativeMessage = null;

    public event Action PositiveClicked;
    public event Action NegativeClicked;

    private void Awake()
    {
      positive.onClick.AddListener(OnPositiveClicked);
      negative.onClick.AddListener(OnNegativeClicked);
    }

    private void OnPositiveClicked()
    {
      if (PositiveClicked != null)
      {
        PositiveClicked();
      }
    }

    private void OnNegativeClicked()
    {
      if (NegativeClicked != null)
      {
        NegativeClicked();
      }
    }

    public void SetSubject(string value)
    {
      header.gameObject.SetActive(!string.IsNullOrEmpty(value));
      subject.text = value;
    }

    public void SetMessage(string value)
    {
      body.gameObject.SetActive(!string.IsNullOrEmpty(value));
      message.text = value;
    }

    /// <summary>
    /// A null or empty label hides the button. Calling this again adds another listener instead of
    /// replacing the first one, so earlier listeners stay until Reset runs.
    /// </summary>
    public void SetPositiveButton(string value, Action listener = null)
    {
      positive.gameObject.SetActive(!string.IsNullOrEmpty(value));
      positiveMessage.text = value;

      if (listener != null)
      {
        PositiveClicked += listener;
      }
    }

    public void SetNegativeButton(string value, Action listener = null)
    {
      negative.gameObject.SetActive(!string.IsNullOrEmpty(value));
      negativeMessage.text = value;

      if (listener != null)
      {
        NegativeClicked += listener;
      }
    }

    /// <summary>
    /// The subject header is hidden and the buttons return to the defaults. Every subscriber is
    /// then removed from both events, so a reused dialog does not run the previous caller's
    /// callbacks. The body's visibility is left unchanged.
    /// </summary>
    public override void Reset()
    {
      header.gameObject.SetActive(false);

      SetPositiveButton(DefaultPositiveMessage);
      SetNegativeButton(DefaultNegativeMessage);

      if (PositiveClicked != null)
      {
        foreach (Action action in PositiveClicked.GetInvocationList())
        {
          PositiveClicked -= action;
        }
      }

      if (NegativeClicked != null)
      {
        foreach (Action action in NegativeClicked.GetInvocationList())
        {
          NegativeClicked -= action;
        }
      }
    }

    /// <summary>
    /// Clones the prefab that AssetLibrary stores under ReferenceKey and hides it before returning
    /// it. The caller decides when to show it.
    /// </summary>
    public static AlertDialog Create()
    {
      GameObject clone = Instantiate(IO.AssetLibrary.Instance.GameObjects[ReferenceKey]);

      AlertDialog script = clone.GetComponent<AlertDialog>();
      script.Hide();

      return script;
    }
  }
}
