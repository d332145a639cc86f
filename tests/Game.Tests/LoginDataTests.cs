/*
 * Area 4: signing in and reaching the player's room, password recovery, the garage's reload cheat,
 * and the data services the jobs reach through the request factory, on the Player.IO stand-in's
 * room.json and bigdb.json.
 */
using System.Collections.Generic;
using System.IO;
using PlayerIOClient;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LoginDataTests
{
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame();
    }

    // What Login does on the login button: version check, then Player.IO sign-in.
    static void SignIn()
    {
        Engine.Reset();
        MainThreadCaller.Init();
        CheckGameVersion.Instance.CheckUpdateNeeded(delegate { Assert.Fail("no update is named"); }, delegate
        {
            ConnectionManager.GetInstance().Authenticate("pilot", "secret", delegate(Client client) { }, delegate(PlayerIOError error) { Assert.Fail(error.Message); });
        });
        Frames(2);
    }

    [Fact]
    public void LoginSignsInJoinsTheSettlementRoomAndGetsThePlayerInfo()
    {
        SignIn();
        Assert.Equal("pilot", ConnectionManager.GetInstance().GetUserId());

        object valid = null;
        ConnectionManager.GetInstance().ConnectToRoom(delegate(MessageRouter router)
        {
            router.RegisterMessageHandlers(new string[] { "playerInfo", "promo" }, delegate(object sender, Message message) { valid = message.GetBoolean(0); });
            router.SendWithCallback(Message.Create("playerInfo", string.Empty), delegate(System.Exception error) { });
        }, delegate(System.Exception error, bool fatal) { Assert.Fail(error.Message); });
        Frames(4);

        Assert.True(ConnectionManager.GetInstance().IsConnected());
        Assert.Equal(true, valid);
        Assert.Equal("pilot", StringUtil.Decrypt(StringUtil.Encrypt("pilot")));
    }

    [Fact]
    public void TheGarageStartLoadsTheStartupGarageData()
    {
        IContainer garage = Scenes.Garage();
        Assert.True(garage.Build<StartupDataLoader>().IsLoaded());
    }

    [Fact]
    public void ReloadCheatInTheGarageClearsTheCachedRobotsAndReloadsTheGarageLevel()
    {
        Scenes.Garage();
        GameObject garage = GameObject.Find("garage");
        GameDataCache.slotsById[7] = new GarageSlotData();
        foreach (string key in new[] { "LeftControl", "LeftShift", "J" })
            Program.Feed("key " + key + " down");
        Program.Feed("key J up");
        Assert.NotNull(GameObject.Find("CheatLoadingBackground"));
        Program.Feed("frames 4");

        Assert.Empty(GameDataCache.slotsById);
        Assert.Equal(LevelLoader.LevelSceneName, Application.loadedLevelName);
        Assert.True(garage == null);
        Assert.NotNull(GameObject.Find("garage").GetComponent<EditorContext>());
    }

    [Fact]
    public void RecoverPasswordAsksPlayerIOForTheResetMail()
    {
        Engine.Reset();
        bool sent = false;
        ConnectionManager.GetInstance().RecoverPassword("pilot", delegate { sent = true; }, delegate(PlayerIOError error) { });
        Assert.False(sent);
        Engine.RunFrame();
        Assert.True(sent);
    }

    [Fact]
    public void GameDataLoadsCubeStatsLevelTableOnlineCountServerTimeUnlockedCubesAndDailyBonus()
    {
        SignIn();
        IServiceRequestFactory factory = new RelationRegistry();
        Dictionary<CubeTypeID, CubeData> cubes = null;
        List<LevelUpData> levels = null;
        uint online = 0;
        float[] time = null;
        List<uint> unlocked = null;
        BalanceUpdate bonus = null;
        bool reset = false;
        factory.Create<CubeTypeRequest>().SetAnswer(new ServiceAnswer<Dictionary<CubeTypeID, CubeData>>(delegate(Dictionary<CubeTypeID, CubeData> result) { cubes = result; })).Execute();
        factory.Create<ILevelDataRequest>().SetAnswer(new ServiceAnswer<List<LevelUpData>>(delegate(List<LevelUpData> result) { levels = result; })).Execute();
        factory.Create<IOnlinePlayerCountRequest>().SetAnswer(new ServiceAnswer<uint>(delegate(uint result) { online = result; })).Execute();
        factory.Create<IServerTimeRequest>().SetAnswer(new ServiceAnswer<float[]>(delegate(float[] result) { time = result; })).Execute();
        factory.Create<IDailyBonusRequest>().SetAnswer(new ServiceAnswer<BalanceUpdate>(delegate(BalanceUpdate result) { bonus = result; })).Execute();
        factory.Create<IResetDemoAccountRequest>().SetAnswer(new ServiceAnswer(delegate { reset = true; }, null)).Execute();
        factory.Create<ICubeUnlockSource>().SetAnswer(new ServiceAnswer<List<uint>>(delegate(List<uint> result) { unlocked = result; })).Execute();
        Frames(6);

        Assert.Equal(25u, cubes[(CubeTypeID)1].price);
        Assert.Equal(10.5f, cubes[(CubeTypeID)1].weight);
        Assert.Equal(800u, levels[0].cpuPower);
        Assert.Equal(42u, online);
        Assert.Equal(new float[] { 12.5f, 3600f }, time);
        Assert.Equal(new uint[] { 2295832800 }, unlocked.ToArray());
        Assert.Equal(100u, bonus.Change.softCurrency);
        Assert.Equal(5u, bonus.Change.hardCurrency);
        Assert.True(reset);
    }

    [Fact]
    public void PlayerLevelTotalRPAndTierMultipliersLoadIntoTheirModels()
    {
        SignIn();
        ContextContainer container = new ContextContainer();
        container.Bind<IServiceRequestFactory>().AsSingle<RelationRegistry>();
        container.Bind<IPlayerLevel>().AsSingle<PlayerLevelModel>();
        container.Bind<ITotalRPEarned>().AsSingle<TotalRPEarnedModel>();
        uint level = 0;
        uint totalRP = 0;
        container.Build<IPlayerLevel>().OnPlayerLevelChanged(delegate(uint value) { level = value; });
        container.Build<ITotalRPEarned>().OnTotalRPEarnedLoaded(delegate(uint value) { totalRP = value; });
        GameDataCache.multipliers = null;
        List<float> multipliers = null;
        List<uint> tierIds = null;
        new TierData().OnTierDataLoaded(delegate(List<float> rankings, List<uint> finalRanks) { multipliers = rankings; tierIds = finalRanks; });
        Frames(4);

        Assert.Equal(3u, level);
        Assert.Equal(350u, totalRP);
        Assert.Equal(new float[] { 1f }, multipliers.ToArray());
        Assert.Equal(new uint[] { 1 }, tierIds.ToArray());
    }

    [Fact]
    public void HintProgressIsWrittenToTheLocalFileAndReadBack()
    {
        Engine.Reset();
        IServiceRequestFactory factory = new RelationRegistry();
        factory.Create<IByteArrayRequest, byte[]>(new byte[] { 3, 1, 4 }).Execute();
        SharedBuffers.sharedBytes = null;
        List<byte> read = null;
        factory.Create<GetHintsRequest>().SetAnswer(new ServiceAnswer<List<byte>>(delegate(List<byte> bytes) { read = bytes; })).Execute();
        File.Delete(StringDecoder.GetString(-62466332));

        Assert.Equal(new byte[] { 3, 1, 4 }, read.ToArray());
    }

    [Fact]
    public void ChatSettingsLoadTheWordListAndSaveIntoTheCachedOptions()
    {
        SignIn();
        IServiceRequestFactory factory = new RelationRegistry();
        ConnectionOptions loaded = null;
        factory.Create<ILoadChatSettingsRequest>().SetAnswer(new ServiceAnswer<ConnectionOptions>(delegate(ConnectionOptions options) { loaded = options; })).Execute();
        Frames(4);
        Assert.Equal("hi", loaded.headers["hello"]);

        bool saved = false;
        ProfileData settings = new ProfileData { Name = "hello", isActive = false, isVisible = false };
        factory.Create<ISaveChatSettingsRequest, ProfileData>(settings).SetAnswer(new ServiceAnswer(delegate { saved = true; }, null)).Execute();
        Frames(4);

        Assert.True(saved);
        Assert.Equal("hello", GameDataCache.configCache.requestKey);
        Assert.False(GameDataCache.configCache.retryEnabled);
        Assert.False(GameDataCache.configCache.cacheEnabled);
    }

    [Fact]
    public void TheLastAndASlotsRobotLoadAndASaveUpdatesTheSlot()
    {
        SignIn();
        GameDataCache.pendingIds = null;
        GameDataCache.slotsById.Clear();
        IServiceRequestFactory factory = new RelationRegistry();
        MachineSlot slot = null;
        factory.Create<ProfileRequest>().SetAnswer(new ServiceAnswer<MachineSlot>(delegate(MachineSlot loaded) { slot = loaded; })).Execute();
        Frames(4);
        Assert.Equal(1u, slot.Count);
        Assert.Equal(4, slot.Model.GetCubeMap().GetCubeCount());
        MachineSlot second = null;
        factory.Create<ProfileLoadRequest, IdHolder>(new IdHolder(2)).SetAnswer(new ServiceAnswer<MachineSlot>(delegate(MachineSlot loaded) { second = loaded; })).Execute();
        Frames(4);
        Assert.Equal(1, second.Model.GetCubeMap().GetCubeCount());

        MachineModel edited = new MachineModel(slot.Model);
        edited.GetCubeMap().Add(new CubeOrientationState { Id = 1, Position = new Byte3(10, 5, 10) });
        int result = 0;
        IRequestInjectable save = factory.Create<IRequestInjectable, SaveMachineRequest>(new SaveMachineRequest(edited));
        save.SetAnswer(new ServiceAnswer<int>(delegate(int code) { result = code; }));
        save.Execute();
        Frames(4);

        Assert.Equal((int)SaveMachineResult.Success, result);
        Assert.Equal(5, GameDataCache.slotsById[1].numberCubes);
        Assert.Equal(5, GameDataCache.slotsById[1].machineModel.GetCubeMap().GetCubeCount());
    }

    [Fact]
    public void BuyingGalaxyCashReadsThePricePointsAndTheShopAnswersUnpaid()
    {
        SignIn();
        IServiceRequestFactory factory = new RelationRegistry();
        GalaxyCashEntryPointTable prices = null;
        factory.Create<ICashPointLoader>().SetAnswer(new ServiceAnswer<GalaxyCashEntryPointTable>(delegate(GalaxyCashEntryPointTable table) { prices = table; })).Execute();
        ServiceBehaviour refused = null;
        LobbyInvite purchase = new LobbyInvite(LobbyInvite.InviteKind.GC_PURCHASE, "500", "4.99", "1");
        factory.Create<IBuyCoinsRequest, LobbyInvite>(purchase).SetAnswer(new ServiceAnswer<SteamPurchaseOrder>(delegate(SteamPurchaseOrder order) { Assert.Fail("paid"); }, delegate(ServiceBehaviour behaviour) { refused = behaviour; })).Execute();
        ServiceBehaviour steamRefused = null;
        LobbyInvite steamPurchase = new LobbyInvite(LobbyInvite.InviteKind.Steam, "500", "4.99", "1");
        factory.Create<IBuyCoinsRequest, LobbyInvite>(steamPurchase).SetAnswer(new ServiceAnswer<SteamPurchaseOrder>(delegate(SteamPurchaseOrder order) { Assert.Fail("paid"); }, delegate(ServiceBehaviour behaviour) { steamRefused = behaviour; })).Execute();
        ServiceBehaviour notFinalised = null;
        factory.Create<IFinaliseSteamTransactionRequest, ulong>(7ul).SetAnswer(new ServiceAnswer(delegate { Assert.Fail("finalised"); }, delegate(ServiceBehaviour behaviour) { notFinalised = behaviour; })).Execute();
        Frames(6);

        Assert.Equal("4.99", prices.table["1"][StringDecoder.GetString(-62506538)]);
        Assert.NotNull(refused);
        Assert.NotNull(steamRefused);
        Assert.NotNull(notFinalised);
    }
}
