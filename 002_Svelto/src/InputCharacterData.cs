/*
 * One frame of character input: a value per CharacterInputAxis, zero when not set.
 */
public sealed class InputCharacterData
{
    public float[] data = new float[System.Enum.GetValues(typeof(CharacterInputAxis)).Length];

    public float this[CharacterInputAxis axis]
    {
        get { return data[(int)axis]; }
    }

    public void Set(CharacterInputAxis axis, float value)
    {
        data[(int)axis] = value;
    }
}
