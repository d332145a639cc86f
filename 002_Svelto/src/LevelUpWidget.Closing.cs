/*
 * The popup's closing: once the opening clip has played and RemainOpenTime has passed, plays the
 * closing clip (if any), hides the animated object and lets the next level change open it again.
 */
using UnityEngine;
using System.Collections;

public sealed partial class LevelUpWidget
{
    private IEnumerator removeWhenAnimationEnd()
    {
        while (m_animation.isPlaying)
            yield return null;

        yield return new WaitForSeconds(RemainOpenTime);

        if (!string.IsNullOrEmpty(closeAnimName))
        {
            m_animation.Play(closeAnimName);
            while (m_animation.isPlaying)
                yield return null;
        }

        m_animation.gameObject.SetActive(false);
        m_isActive = false;
    }
}
