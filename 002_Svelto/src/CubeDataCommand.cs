/*
 * Keeps the payload passed to Chain and, on Execute, asks the injected repository to load damaged
 * cubes for the payload's revision.
 */
using Svelto.IoC;

internal sealed class CubeDataCommand : CommandBase, ICommand
{
	internal ByteSerializable commandData;

	[Inject]
	internal ChunkRepository CubeStateService
	{
		private get;
		set;
	}

	public ICommand Chain<T>(T data)
	{
		commandData = data as ByteSerializable;
		return this;
	}

	public void Execute()
	{
		CubeStateService.LoadDamagedCubes(commandData.revision);
	}
}
