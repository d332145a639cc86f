/// <summary>
/// Wraps one mutable bool in a reference object so holders can share it; the parameterless
/// constructor leaves Flag false.
/// </summary>
internal sealed class FlagHolder
{
	public bool Flag;
	
	public FlagHolder(bool a)
	{
		Flag = a;
	}
	
	public FlagHolder()
	{
	}
}
