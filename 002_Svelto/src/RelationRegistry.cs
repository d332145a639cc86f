/*
 * The service request factory of the garage and the online battle: each request interface is
 * related to the class that serves it, and Create builds a new one (the two-parameter Create
 * injects its dependency first). A request interface with no relation here has no class yet, and
 * Create throws for it. ServiceRelations (offline battle) adds and replaces relations.
 */
using System;
using System.Collections.Generic;
using Svelto.ServiceLayer;

internal class RelationRegistry : IServiceRequestFactory
{
	private readonly Dictionary<Type, Func<IServiceRequest>> _relations = new Dictionary<Type, Func<IServiceRequest>>();

	public RelationRegistry()
	{
		this.AddRelation<BuySlotRequest, SetCurrentRobotRequest, uint>();
		this.AddRelation<CubeAssetRequest, LoadTechTreeService>();
		this.AddRelation<CubeCountsRequest, LoadInventoryService>();
		this.AddRelation<CubeTypeRequest, CubeListLoadTask>();
		this.AddRelation<FetchArrayRequest, LoadFriendsLeaderboardService, uint>();
		this.AddRelation<GarageDataRequest, EmptyResultRequest>();
		this.AddRelation<GetHintsRequest, LocalFileReadRequest>();
		this.AddRelation<IAwardRequest, AwardProtectTeamMateRequest, NestedCountTable>();
		this.AddRelation<IBonusRequest, BonusRequest>();
		this.AddRelation<IBonusRequest2, BonusRequestService, NestedCountTable>();
		this.AddRelation<IBuyCoinsRequest, BuyCoinsService, LobbyInvite>();
		this.AddRelation<IBuyGarageSlotRequest, GarageSlotPurchaseRequest>();
		this.AddRelation<IByteArrayRequest, CacheFileWriteRequest, byte[]>();
		this.AddRelation<ICashPointLoader, CashPointLoader>();
		this.AddRelation<ICpuBonusRequest, LoadCpuBonusService>();
		this.AddRelation<ICubeUnlockSource, UnlockedCubesRequest>();
		this.AddRelation<IDailyBonusRequest, LoadDailyBonusService>();
		this.AddRelation<IDamagedCubesRequest, LoadExpectedPlayersDamagedCubesRequest, string[]>();
		this.AddRelation<IEmptyRequest, RetrieveDamagedCubesService2>();
		this.AddRelation<IEnterGame, RecordEnterGameService, StateFlags>();
		this.AddRelation<IExecutable, FetchStatusRequest, bool>();
		this.AddRelation<IFinaliseSteamTransactionRequest, FinaliseSteamTransactionRequest, ulong>();
		this.AddRelation<IGarageSlotInjectable, GarageSlotResetRequest, uint>();
		this.AddRelation<IIdMapRequest, ZeroCostRequest, IdMap>();
		this.AddRelation<ILevelDataRequest, LoadPlayerLevelDataTask>();
		this.AddRelation<ILoadChatSettingsRequest, LoadChatSettingsTask>();
		this.AddRelation<IOnlinePlayerCountRequest, OnlinePlayerCountService>();
		this.AddRelation<IOnlinePlayerCountsRequest, OnlinePlayerCountsService>();
		this.AddRelation<IRequestAnswer, AssetBundleLoadRequest, string>();
		this.AddRelation<IRequestInjectable, SaveMachineService, SaveMachineRequest>();
		this.AddRelation<IResetDemoAccountRequest, ResetDemoAccountService>();
		this.AddRelation<IRetrieveDamagedCubesRequest, RetrieveDamagedCubesService2, uint>();
		this.AddRelation<IRobotPurchaseRequest, RobotShopPurchaseService, uint>();
		this.AddRelation<IRobotSelectRequest, LoadItemDataService, uint>();
		this.AddRelation<IRobotSellRequest, SellRobotService, uint>();
		this.AddRelation<IRobotShopRequest, RobotShopItemLoadService>();
		this.AddRelation<ISaveChatSettingsRequest, SaveChatSettingsRequest, ProfileData>();
		this.AddRelation<IScoreService, LastBattleScoreService>();
		this.AddRelation<IServerTimeRequest, RetrieveServerTimeService>();
		this.AddRelation<IServiceTaskSource, LoadPlayerLevelService>();
		this.AddRelation<IWinReportable, WinReportService>();
		this.AddRelation<LevelRequest, LoadPremiumPackService, int>();
		this.AddRelation<GetLevelRewardsRequest, GetLevelRewardsService>();
		this.AddRelation<LoadGarageRequest, LoadGarageService>();
		this.AddRelation<LoadPriceRequest, PlayerLevelLoader>();
		this.AddRelation<LoadWalletRequest, LoadWalletService>();
		this.AddRelation<PlayerSettingsRequest, AssistBonusRequest, List<string>>();
		this.AddRelation<PremiumTimeRequest, PremiumDataService>();
		this.AddRelation<ProfileDataRequest, LoadCubeDepotService>();
		this.AddRelation<ProfileLoadRequest, LoadMachineRequest, IdHolder>();
		this.AddRelation<ProfileRequest, LoadLastMachineRequest>();
		this.AddRelation<RenameRequest, RenameRobotService, TierInfo>();
		this.AddRelation<PurchaseRequest, BuyPremiumRequest, uint>();
		this.AddRelation<ReloadDataRequest, ReloadDataService>();
		this.AddRelation<ReportRoomRequest, AwardBaseCaptureService>();
		this.AddRelation<RoomSettingsRequest, LoadRoomSettingsService>();
		this.AddRelation<ServerInfoRequest, LoadTechPointsRequest>();
		this.AddRelation<SellRequest, SellCubesService, Dictionary<uint, uint>>();
		this.AddRelation<ServiceRequest, ReportWinRequest, LoseGameData>();
		this.AddRelation<TotalRPEarnedRequest, LoadTotalRPEarnedService>();
		this.AddRelation<UnlockCubeRequest, UnlockTechTreeNodeService, uint[]>();
	}

	public RequestInterface Create<RequestInterface>() where RequestInterface : class, IServiceRequest
	{
		return (RequestInterface)_relations[typeof(RequestInterface)]();
	}

	public RequestInterface Create<RequestInterface, Dependency>(Dependency param) where RequestInterface : class, IServiceRequest<Dependency>
	{
		RequestInterface request = Create<RequestInterface>();
		request.Inject(param);
		return request;
	}

	protected void AddRelation<RequestInterface, RequestClass>() where RequestClass : class, RequestInterface, IServiceRequest, new()
	{
		_relations[typeof(RequestInterface)] = () => new RequestClass();
	}

	protected void AddRelation<RequestInterface, RequestClass, Dependency>() where RequestClass : class, RequestInterface, IServiceRequest<Dependency>, new()
	{
		_relations[typeof(RequestInterface)] = () => new RequestClass();
	}
}
