/*
 * On Awake, sends the navigation service to the scene set in the inspector, which also decides the
 * first scene that gets loaded.
 */
using Selvovex.Navigation;
using UnityEngine;

namespace Selvovex.Crabby
{
    public class Master : MonoBehaviour
    {
        [SerializeField]
        private NavigationSite site;

        private void Awake()
        {
            NavigationService.Instance.Redirect((int)site);
        }
    }
}
