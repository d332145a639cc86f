/*
 * Turns the nitro input into teleport attempts: pressing starts one on the cooldown controller and
 * releasing ends it.
 */
using Framework.ES;

internal sealed class TeleportInputComponent : ToggleInputComponent, IComponent, IInputComponent
{
    private CommandFactory              _commandFactory;
    private ICursorMode                 _cursorMode;
    private ITeleportCooldownController _teleportCooldown;

    public TeleportInputComponent(CommandFactory commandFactory, ICursorMode cursorMode, ITeleportCooldownController teleportCooldown)
    {
        _commandFactory   = commandFactory;
        _cursorMode       = cursorMode;
        _teleportCooldown = teleportCooldown;
    }

    public void OnNitro(bool held)
    {
        if (held)
        {
            _teleportCooldown.TeleportAttemptStarted();
        }
        else
        {
            _teleportCooldown.TeleportAttemptEnded();

            // Only after the attempt ends, with teleport allowed and the cursor locked, is an
            // ExitDialogOpener command created and executed.
            if (_teleportCooldown.TeleportIsAllowed() && _cursorMode.currentMode == Mode.Lock)
            {
                ExitDialogOpener command = _commandFactory.Create<ExitDialogOpener>();
                command.Execute();
            }
        }
    }
}
