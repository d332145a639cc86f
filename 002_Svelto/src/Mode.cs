/// <summary>
/// Cursor modes used by ICursorMode. The default value is Lock at 0, and undefined sits last at 3.
/// </summary>
public enum Mode {
	Lock,
	Free,
	LockNoKeyInput,
    undefined
}
