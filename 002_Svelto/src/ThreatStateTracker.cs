/*
 * Keeps a per-player threatening flag and sends a PlayerThreateningBase message only when the flag
 * flips: true on marking, false on clearing.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ThreatStateTracker {
	private NetworkEventDispatcher messageHandler;

	private Dictionary<int, bool> threatenedMap = new Dictionary<int, bool> ();

	[Inject]
	public NetworkEventDispatcher EventBus {
		private get {
			return this.messageHandler;
		}
		set {
			this.messageHandler = value;
		}
	}

	public void MarkThreatening (int playerId)
	{
		bool isThreatening = false;
		// An unknown player reads as not threatening. So MarkThreatening(5) sends true once, a
		// second call sends nothing, and ClearThreatening on an unknown id also sends nothing.
		this.threatenedMap.TryGetValue (playerId, out isThreatening);
		if (!isThreatening) {
			this.threatenedMap [playerId] = true;
			BoolMessage message = new BoolMessage (true);
			this.EventBus.SendData (NetworkEvents.NetworkEvent.PlayerThreateningBase, playerId, message);
		}
	}

	public void ClearThreatening (int playerId)
	{
		bool isThreatening = false;
		this.threatenedMap.TryGetValue (playerId, out isThreatening);
		if (isThreatening) {
			this.threatenedMap [playerId] = false;
			BoolMessage message = new BoolMessage (false);
			this.EventBus.SendData (NetworkEvents.NetworkEvent.PlayerThreateningBase, playerId, message);
		}
	}
}
