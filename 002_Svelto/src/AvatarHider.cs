/*
 * An avatar of the scene that the AvatarVisibility hides while the garage needs it out of sight:
 * it adds itself to the AvatarVisibility's list on Start.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class AvatarHider : MonoBehaviour
{
    [Inject]
    internal AvatarVisibility Visibility { private get; set; }

    void Start()
    {
        Visibility.GetAvatarHiders().Add(this);
    }

    public void HideAvatar()
    {
        gameObject.SetActive(false);
    }

    public void ShowAvatar()
    {
        gameObject.SetActive(true);
    }
}
