/*
 * One frame of editing input: a value per EditingInputAxis, zero when not set.
 */
public sealed class InputEditingData
{
    public int[] data = new int[System.Enum.GetValues(typeof(EditingInputAxis)).Length];

    public void Set(EditingInputAxis axis, int value)
    {
        data[(int)axis] = value;
    }
}
