/// <summary>
/// Mutable holder for one 64-bit unsigned seed, with no behavior.
/// </summary>
sealed class SeedContainer
{
	public ulong Seed;
}
