/*
 * The tutorial step of the garage start-up. Login records whether the server found the player's
 * info valid; the start-up starts the tutorial and waits until it is done. No tutorial steps are
 * in this source, so starting it completes it.
 */
internal sealed class TutorialService
{
    static bool playerValid;

    bool _done;

    public static void SetPlayerValid(bool valid)
    {
        playerValid = valid;
    }

    public void StartTutorial()
    {
        _done = true;
    }

    public bool IsTutorialDone()
    {
        return _done;
    }
}
