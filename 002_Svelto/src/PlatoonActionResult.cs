/*
 * The outcome of a platoon action the platoon panel reports.
 */
public enum PlatoonActionResult
{
    CannotInviteSelf,
    PlatoonFull,
    AlreadyInvited,
    PlayerNotFound,
    InviteFailed
}
