/*
 * Loads the battle-room settings.
 * Reply: the room name template, the number of tiers listed, then for each a tier and its host.
 */
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class LoadRoomSettingsService : BaseService, RoomSettingsRequest
{
	public LoadRoomSettingsService() : base(ServiceCodes.LOAD_LOADBALANCING)
	{
	}

	public IServiceRequest SetAnswer(IServiceAnswer<RoomSettingsAnswer> answer)
	{
		_answer = answer;
		return this;
	}

	protected override Message SetupMessage()
	{
		return Message.Create("getRoomSettings");
	}

	protected override void ParseData(Message m)
	{
		RoomSettingsAnswer settings = new RoomSettingsAnswer();
		uint index = 0;
		settings.hostTemplate = m.GetString(index++);
		int count = m.GetInt(index++);
		for (int i = 0; i < count; i++)
		{
			uint tier = m.GetUInt(index++);
			settings.hostByTier[tier] = m.GetUInt(index++);
		}

		_onSuccessCallback = delegate
		{
			IServiceAnswer<RoomSettingsAnswer> answer = _answer as IServiceAnswer<RoomSettingsAnswer>;
			if (answer != null && answer.succeed != null)
				answer.succeed(settings);
		};
	}
}
