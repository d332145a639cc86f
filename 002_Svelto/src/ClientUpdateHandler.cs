/*
 * Relays one client's machine-state packet to the network with the board id in front, then checks
 * it. A packet whose length matches MachineState.GetVersion() is unpacked, and its position,
 * rotation and angular velocity are stored for that board. Any other length is logged to a file
 * and to the client error log, and the client is kicked. Any exception during the check also kicks
 * the client, through a kick command built from the factory.
 */
using System;
using System.IO;
using System.Text;

sealed class ClientUpdateHandler
{
	private int BoardId;
	private NetworkMachineSyncUnityServer NetworkLayer;
	private CommandFactory SeatEjector;
	private ChunkRepository AmmoCommandExecutor;

	public ClientUpdateHandler(int boardId, NetworkMachineSyncUnityServer networkLayer, 
		CommandFactory seatEjector, ChunkRepository ammoCommand)
	{
		BoardId = boardId;
		NetworkLayer = networkLayer;
		SeatEjector = seatEjector;
		AmmoCommandExecutor = ammoCommand;
	}
	
	public void ForwardCubeUpdate (byte[] buffer)
	{
		var byteEntry = new MemoryStream ();
		using (var stream = new BinaryWriter (byteEntry)) {
			// The cast keeps only the low 8 bits, so a board id of 300 goes out as 44.
			stream.Write ((Byte)BoardId);
			stream.Write (buffer);
			NetworkLayer.SendData (byteEntry.ToArray ());
		}
		
		// The relay above runs before this check and sits outside the try.
		try {
			if (buffer.Length == MachineState.GetVersion ()) {
				
				MachineState compressed = new MachineState (buffer);
				AmmoCommandExecutor.SetPosition (BoardId, compressed.Physics.position);
				AmmoCommandExecutor.SetRotation (BoardId, compressed.Physics.rotation);
				AmmoCommandExecutor.SetAngularVelocity (BoardId, compressed.Physics.angularVelocity);
			
			} else {
			
				string currentMemberWalletAddress = AmmoCommandExecutor.GetPlayerName (BoardId);
				SerializeDataAndDisconnectConnectionWithWarning (currentMemberWalletAddress, buffer.Length);
				ConnectionManager.GetInstance ().GetClient ().ErrorLog.WriteError (StringDecoder.GetString (-62500490), currentMemberWalletAddress, null, null);
				AbortAllTasksWithWarningAndDisconnect (ServiceCodes.HAX_TELEPORT);
			
			}
		} catch {
			AbortAllTasksWithWarningAndDisconnect(ServiceCodes.HAX_EXCEPTION);
		}
	}

	/// <summary>
	/// Builds a kick command from the factory and chains the board id and code onto it before
	/// running it.
	/// </summary>
	private void AbortAllTasksWithWarningAndDisconnect(ServiceCodes arg)
	{
		ClientKickCommand command = SeatEjector.Create<ClientKickCommand>();
		command.Chain(new DisconnectClientWithWarningDependnecy(BoardId, arg));
		command.Execute();	
	}

	private void SerializeDataAndDisconnectConnectionWithWarning (string currentMemberWalletAddress, int bytesReceived)
	{
		// The path is the name string from GetPlayerName; FileShare.Read lets others read the file
		// while it is appended to.
		using (var fs = new FileStream (currentMemberWalletAddress, FileMode.Append, FileAccess.Write, FileShare.Read)) {
			using (var stream = new StreamWriter (fs)) {
				stream.WriteLine (DateTime.UtcNow + ", Hax " + 1 + " " + bytesReceived + " bytes" + "!!CUBECRAZI!!");
			}
		}
	}

	
}
