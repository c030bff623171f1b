/*
 * Drives the menu's room list with a second player process. The shared helper has the remote
 * player create a room on Garage and checks that the local player sees it listed. Each test then
 * reads the shown counts, joins the room, or clicks the entry after its creator is gone. The
 * helper returns the remote Player. Tests that join keep it in a using block, and the refused-join
 * test disposes it at once.
 */
using UnityEngine;
using Xunit;

public class RoomListTests
{
    // Bob makes a room on Garage; Alice here connects and sees it in her list.
    static Player BobsRoomListed()
    {
        Player bob = new Player("Bob");
        Game.Serve();
        bob.CreateRoom("Den", "Garage");
        Game.Connect("Alice");
        Assert.True(Game.Lists("UI Root/PlayGame/Rooms/Room(Clone)/Name: Den"));
        return bob;
    }

    [Fact]
    public void M2_TheRoomListShowsEachRoomAndTheCounts()
    {
        using (BobsRoomListed())
        {
            string shown = Game.Show();
            Assert.Contains("UI Root/PlayGame/Rooms/Room(Clone)/Map: Garage", shown);
            Assert.Contains("UI Root/PlayGame/Rooms/Room(Clone)/Players: 1/4", shown);
            // The doubled backslash makes the expected text hold a literal backslash and n, not a
            // line break. The two players online are the local and the remote process.
            Assert.True(Game.Shows("UI Root/PlayGame/Online: Players online: 2\\nRooms: 1"));

            Game.Do("send \"UI Root/PlayGame/Create\" OnClick", "wait 0.1", "type \"UI Root/CreateServer/Name\" Den");
            // The name field must still read Room followed by digits after the listed room's name
            // has been typed into it.
            Assert.Matches("^Room [0-9]+$", mCreateServer.instance.serverName.value);
        }
    }

    [Fact]
    public void M4_JoiningFromTheListLoadsTheRoomsMap()
    {
        using (BobsRoomListed())
        {
            Game.Do("send \"UI Root/PlayGame/Rooms/Room(Clone)\" OnClick");
            Assert.Contains("System/Label: Loading...", Game.Show());
            Assert.True(Game.Until(() => Application.loadedLevelName == "Garage"));
            Assert.Equal("Den", PhotonNetwork.room.name);
            // Two players are in the joined room: its creator and the local joiner.
            Assert.Equal(2, PhotonNetwork.playerList.Length);
        }
    }

    [Fact]
    public void M4_ARefusedJoinSaysTheServerIsFull()
    {
        // Disposing the creator right away leaves its entry in the local list, so the click after
        // the one-second wait targets a room whose creator has left. The menu level must stay
        // loaded.
        BobsRoomListed().Dispose();
        Game.Do("wait 1", "send \"UI Root/PlayGame/Rooms/Room(Clone)\" OnClick");
        Assert.True(Game.Shows("System/Label: The server is full"));
        Assert.Equal("Menu", Application.loadedLevelName);
    }
}
