/*
 * Area 4 in the garage as the host builds it (Scenes.Garage): the saved robot is loaded into the
 * garage by its start (four cubes, room.json), and a placed cube is saved 15 seconds later by the
 * auto-save, which updates the cached slot. The mouse axes turn the orbit camera onto the laser.
 */
using Svelto.IoC;
using Xunit;

[Collection("Engine")]
public class LoginRobotTests
{
    [Fact]
    public void TheLoadedRobotWithAPlacedCubeIsAutoSavedFifteenSecondsLater()
    {
        PlayerIOClient.Multiplayer.RoomFile = null;
        IContainer garage = Scenes.Garage();
        Scenes.RunFrames(30);
        Assert.Equal(4, garage.Build<ChunkStorage>().GetCubeSet().Count);
        bool saved = false;
        garage.Build<SaveCoordinator>().AddCallback(delegate { saved = true; });

        Program.Feed("axis -62489324 -0.5");
        Program.Feed("axis -62489324 0");
        Program.Feed("axis -62489334 11.2");
        Program.Feed("axis -62489334 0");
        garage.Build<ICubeHolder>().selectedCubeID = new CubeTypeID(CubeTypeID.StandardCubeID);
        Program.Feed("mousebutton 0 down");
        Program.Feed("mousebutton 0 up");
        Assert.True(garage.Build<SaveCoordinator>().HasPendingChanges());
        Program.Feed("frames 700");
        Assert.False(saved);
        Program.Feed("frames 100");

        Assert.True(saved);
        Assert.False(garage.Build<SaveCoordinator>().HasPendingChanges());
        Assert.Equal(5, GameDataCache.slotsById[1].machineModel.GetCubeMap().GetCubeCount());
    }
}
