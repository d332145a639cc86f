/*
 * The check a robot passes before it enters a planet; MainLevel binds the offline or the
 * simulation check and registers it as the EnterPlanetDialogue screen.
 */
public interface IMachineValidation
{
}
