/*
 * Sets up the credits screen's canvas at runtime and sends the back button to the Intro site.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Selvovex.Crabby
{
  public class Credit : MonoBehaviour
  {
    [SerializeField]
    private Canvas canvas;
    [SerializeField]
    private Button backButton;

    private void Awake()
    {
      // Uses the main camera at runtime because the scene's camera is not known when the prefab is
      // authored.
      canvas.worldCamera = Camera.main;
      canvas.sortingLayerName = "UI";

      backButton.onClick.AddListener(OnBackButtonClicked);
    }

    private void OnBackButtonClicked()
    {
      // Back always returns to Intro.
      MonoSingleton<Navigation.NavigationService>.Instance.Redirect((int)Navigation.NavigationSite.Intro);
    }
  }
}
