/*
 * Plays rounds on a map between this process and one or two remote player processes, checking HUD
 * text, kills, chat, kick votes and spectating. Side lets a test send the same commands to either
 * player without knowing which one hunts. Round creates the room here, has the remote player join
 * from the list and waits for the play state. It then assigns hunter and prop from the local
 * player's team. The static bob field is replaced on each Round call, and the caller's using block
 * must dispose the Player that Round returns.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// One of the players of a round: this process (Alice) or the other program (Bob).
class Side
{
    /// <summary>
    /// Null for the local player. Otherwise it is the remote process that receives the commands and
    /// text checks.
    /// </summary>
    public Player remote;
    /// <summary>
    /// Used to build the expected kill and death lines and to find the player's GameObject by name.
    /// </summary>
    public string nick;

    // The commands; for the other program, this process runs its frames for as long as they wait.
    public void Do(params string[] commands)
    {
        if (remote == null)
        {
            Game.Do(commands);
            return;
        }
        remote.Do(commands);
        // Only the wait commands are repeated here, so local frames run as long as the remote
        // player waits. Any other command would act on the local player.
        foreach (string c in commands)
            if (c.StartsWith("wait "))
                Game.Do(c);
    }

    public bool Shows(string text, double seconds = 15)
    {
        return remote == null ? Game.Shows(text, seconds) : remote.Shows(text, seconds);
    }
}

// The rounds on a map, with two players and the stand-in game server.
public class RoundTests
{
    /// <summary>
    /// alice has no remote, so its commands run in this process.
    /// </summary>
    static Side alice = new Side { nick = "Alice" }, bob;

    // Alice here makes a room on Station, Bob joins it from the list, and the round starts.
    static Player Round(out Side hunter, out Side prop, int aliceHealthSkills = 0)
    {
        Player other = new Player("Bob");
        bob = new Side { remote = other, nick = "Bob" };
        Game.Connect("Alice");
        // The skill level is stored before the room is made. The first test passes 2 and then
        // expects the local health display to read 110.
        ObscuredPrefs.SetInt("HealthSkillHunter", aliceHealthSkills);
        ObscuredPrefs.SetInt("HealthSkillProps", aliceHealthSkills);
        Game.CreateRoom("Den");
        // The remote player connects, gives the list 2.5 seconds to fill, then clicks the room
        // entry.
        other.Do("send \"UI Root/Menu/Connect\" OnClick", "wait 2.5", "send \"UI Root/PlayGame/Rooms/Room(Clone)\" OnClick");
        Assert.True(Game.Shows("[00dd2f]Bob joined the game[-]", 20));
        // The round has up to 8 seconds to reach the play state before teams are read.
        Assert.True(Game.Until(() => RoundSystem.instance.roundState == RoundSystem.RoundState.PlayRound, 8));
        Game.Do("wait 0.5");
        // The team comes from the local player's custom properties after a half-second wait; the
        // remote player takes the other side.
        bool aliceHunts = PlayerCustomPropertiesStatic.GetTeam(PhotonNetwork.player) == RoundSystem.Team.Hunter;
        hunter = aliceHunts ? alice : bob;
        prop = aliceHunts ? bob : alice;
        return other;
    }

    [Fact]
    public void G1_G7_AHunterShootsThePropHunterWinThenTheHuntersSeeEachOthersNames()
    {
        Side hunter, prop;
        using (Round(out hunter, out prop, 2))
        {
            Assert.True(hunter.Shows("UI Root/Team: Hunter"));
            Assert.True(prop.Shows("UI Root/Team: Prop"));
            Assert.True(Game.Shows("UI Root/Health: 110"));
            Assert.Equal(1, RoomCustomPropertiesStatic.GetRound(PhotonNetwork.room));

            // After fifteen seconds the clock must read between 3:50 and 3:59.
            Game.Do("wait 15");
            Assert.Matches("UI Root/Time: 3:5[0-9]", Game.Show());
            hunter.Do("key Fire down", "wait 3", "key Fire up");
            Assert.True(Game.Shows("[0DC4E0]" + hunter.nick + "[-] killed [d01265]" + prop.nick + "[-]"));
            Assert.True(Game.Shows("Hunter Win"));
            // Kills is a local pref, so it can only be checked when the local player did the
            // shooting.
            if (hunter == alice)
                Assert.Equal(1, ObscuredPrefs.GetInt("Kills"));
            // The killed prop must show the Hunter team within 5 seconds.
            Assert.True(prop.Shows("UI Root/Team: Hunter", 5));

            // Both hunt now: Alice stands behind Bob, who is under her crosshair.
            Transform bobs = GameObject.Find("Bob").GetComponent<ControllerSystem>().hunter.transform;
            // Vector3.back is minus z, so the local hunter is placed 3 units behind the remote
            // hunter's position.
            ControllerSystem.instance.hunterController.m_FPController.SetPosition(bobs.position + Vector3.back * 3);
            Assert.True(Game.Shows("UI Root/Player Name: Bob", 2));

            // The round counter has to move from 1 to 2 within 12 seconds.
            Assert.True(Game.Until(() => RoomCustomPropertiesStatic.GetRound(PhotonNetwork.room) == 2, 12));
        }
    }

    [Fact]
    public void G2_AHunterWhoShootsTheSceneryDiesSpectatesAndThePropsWin()
    {
        Side hunter, prop;
        using (Round(out hunter, out prop))
        {
            Game.Do("wait 15");
            // The prop moves sideways for 2.5 seconds, so the hunter's shots below hit scenery
            // rather than the prop.
            prop.Do("axis Horizontal 1", "wait 2.5", "axis Horizontal 0");
            Transform hunterBody = GameObject.Find(hunter.nick).GetComponent<ControllerSystem>().hunter.transform;
            float z = hunterBody.position.z;
            hunter.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5");
            // One second of forward input must carry the hunter more than 2 units along z.
            Assert.True(hunterBody.position.z > z + 2);
            hunter.Do("key Fire down", "wait 0.1", "key Fire up", "wait 0.2");
            // A 0.1-second burst at the scenery costs the hunter 5 health, 100 to 95, while the
            // prop stays at 100.
            Assert.True(hunter.Shows("UI Root/Health: 95"));
            Assert.True(prop.Shows("UI Root/Health: 100"));

            // Six seconds of fire at the scenery drain the rest of the hunter's health.
            hunter.Do("key Fire down", "wait 6", "key Fire up");
            Assert.True(Game.Shows("[0DC4E0]" + hunter.nick + "[-] died"));
            Assert.True(Game.Shows("Prop Win"));
            Assert.True(hunter.Shows("UI Root/Team: Camera"));
            // The spectate objects exist only in this process, so they are checked only when the
            // local player died.
            if (hunter == alice)
            {
                Assert.True(ControllerSystem.instance.spectateCamera.activeSelf);
                Assert.True(Game.Until(() => NGUIRoundSystem.instance.spectateCameraController.activeSelf, 3));
            }
        }
    }

    [Fact]
    public void G1_ARoundThatRunsOutIsWonByTheProps()
    {
        Side hunter, prop;
        using (Round(out hunter, out prop))
        {
            // With 18 seconds on the clock, fifteen seconds later it reads 0:00 to 0:03 with no
            // result yet, and Prop Win must follow within 5 seconds.
            NGUIRoundSystem.instance.roundTime = 18;
            Game.Do("wait 15");
            Assert.Matches("UI Root/Time: 0:0[0-3]", Game.Show());
            Assert.DoesNotContain("Prop Win", Game.Show());
            Assert.True(Game.Shows("Prop Win", 5));
            Assert.Equal(RoundSystem.RoundState.EndRound, RoundSystem.instance.roundState);
        }
    }

    [Fact]
    public void G1_G9_TheMasterLeavesMidRoundAndTheOneWhoStaysEndsTheRound()
    {
        Side hunter, prop;
        using (Round(out hunter, out prop))
        {
            // The local player made the room and leaves, so the remote player must finish the
            // round alone.
            Game.Do("send \"UI Root/Exit\" OnClick");
            Assert.True(bob.Shows("[d01265]Alice left the game[-]"));
            // The remaining player's side wins: Hunter Win if he hunts, Prop Win otherwise.
            Assert.True(bob.Shows(hunter == bob ? "Hunter Win" : "Prop Win"));
            Assert.True(bob.Shows("Waiting players", 10));
        }
    }

    // Alice here joins the room of the list that the text names, and spectates.
    static void JoinAsAlice(string listed)
    {
        Game.Connect("Alice");
        // The text is matched against the local room list before the entry is clicked.
        Assert.True(Game.Lists(listed));
        Game.Do(Join);
        Assert.True(Game.Until(() => Application.loadedLevelName == "Station"));
        // Joining a running round puts the joiner on the Camera team.
        Assert.True(Game.Shows("UI Root/Team: Camera"));
    }

    const string Join = "send \"UI Root/PlayGame/Rooms/Room(Clone)\" OnClick";

    [Fact]
    public void G5_AChatLineWithTheTeamsTagReachesEveryPlayer()
    {
        using (Player other = new Player("Bob"))
        {
            Game.Connect("Alice");
            Game.CreateRoom("Den");
            other.Do("send \"UI Root/Menu/Connect\" OnClick", "wait 2.5", Join);
            Assert.True(Game.Shows("Bob joined the game", 20));

            // Pressing Chat must give the chat input the focus before typing.
            Game.Do("key Chat down", "wait 0.1", "key Chat up");
            Assert.True(UICamera.inputHasFocus);
            Game.Do("type \"UI Root/Chat/Input\" hello shit");
            // The remote player receives the local line with its bad word masked. The two lines
            // carry different tags and colours for the two senders.
            Assert.True(other.Shows("[d01265][P] Alice:[-] hello ****"));
            other.Do("type \"UI Root/Chat/Input\" hi all");
            Assert.True(Game.Shows("[ffdc08][D] Bob:[-] hi all"));
        }
    }

    [Fact]
    public void G6_AMajorityOfTheOthersKicksAPlayerOnceTheRoundHasBegun()
    {
        using (Player other = new Player("Bob"))
        using (Player third = new Player("Carol"))
        {
            Game.Connect("Alice");
            Game.CreateRoom("Den");
            other.Do("send \"UI Root/Menu/Connect\" OnClick", "wait 2.5", Join);
            third.Do("send \"UI Root/Menu/Connect\" OnClick", "wait 2.5", Join);
            Assert.True(Game.Until(() => PhotonNetwork.playerList.Length == 3, 20));
            // Each kick line is named by the player's ID, so Bob's line is found through his entry
            // in the player list.
            string bobsLine = "UI Root/Kick/Lines/" + System.Array.Find(PhotonNetwork.playerList, p => p.name == "Bob").ID;
            string kickBob = "send \"" + bobsLine + "\" OnClick";

            // Voting before the round has begun only brings a toast.
            Assert.Contains("Toast: You can vote again next round", Game.Do("send \"UI Root/Kick Button\" OnClick", "wait 0.1", kickBob));
            Assert.True(Game.Until(() => RoomCustomPropertiesStatic.GetRound(PhotonNetwork.room) == 1, 8));

            // The local vote alone is not enough: after a second all three players are still in
            // the room.
            Game.Do(kickBob, "wait 1");
            Assert.Equal(3, PhotonNetwork.playerList.Length);
            // The third player's vote adds a second vote against Bob, and he is then kicked.
            third.Do("send \"UI Root/Kick Button\" OnClick", "wait 0.2", kickBob);
            Assert.True(Game.Shows("[d01265]Bob was kicked[-]"));
            Assert.True(Game.Until(() => PhotonNetwork.playerList.Length == 2));

            // Closing and reopening the kick panel rebuilds the list, which must keep Carol and
            // drop Bob's line.
            string list = Game.Do("send \"UI Root/Kick/Close\" OnClick", "send \"UI Root/Kick Button\" OnClick", "wait 0.1", "show");
            Assert.Contains(": Carol", list);
            Assert.DoesNotContain(bobsLine + ": Bob", list);
        }
    }

    [Fact]
    public void G4_G8_AJoinerSpectatesAndSeesTheOthersPropAsItIs()
    {
        using (Player other = new Player("Bob"))
        {
            Game.Serve();
            other.CreateRoom("Den", "Station");
            // The remote player fires to take a prop, then moves sideways for 1.5 seconds.
            other.Do("wait 1", "key Fire down", "wait 0.2", "key Fire up", "axis Horizontal 1", "wait 1.5", "axis Horizontal 0");
            Assert.True(other.Shows("UI Root/Team: Prop", 20));
            JoinAsAlice("Room(Clone)/Name: Den");
            PropController bobs = GameObject.Find("Bob").GetComponent<ControllerSystem>().propController;
            // The joiner must see the remote prop as a Barrel within 2 seconds, and its x above 1
            // reflects the sideways move.
            Assert.True(Game.Until(() => bobs.selectProp.name == "Barrel", 2));
            Assert.True(bobs.selectProp.gameObject.activeInHierarchy);
            Assert.True(bobs.selectProp.transform.position.x > 1);

            Assert.True(Game.Until(() => NGUIRoundSystem.instance.spectateCameraController.activeSelf, 3));
            Transform camera = ControllerSystem.instance.spectateCamera.transform;
            Vector3 at = camera.position;
            Game.Do("axis Vertical 1", "wait 0.1", "axis Vertical 0");
            // The spectate camera moves forward with the Vertical axis, more than half a unit in
            // 0.1 seconds.
            Assert.True(camera.position.z > at.z + 0.5f);
        }
    }

    [Fact]
    public void G8_AJoinerMidRoundSeesTheHunterWhereHeStandsInHisSkin()
    {
        using (Player other = new Player("Bob"))
        using (Player third = new Player("Carol"))
        {
            Game.Serve();
            other.CreateRoom("Den", "Station");
            Assert.True(other.Shows("UI Root/Team: Prop", 20));
            // The third player joins and waits 5 seconds, so the local player arrives after the
            // round has started.
            third.Do("send \"UI Root/Menu/Connect\" OnClick", "wait 2.5", Join, "wait 5");
            // A clock reading means the round is running before the local player joins.
            Assert.True(third.Shows("UI Root/Time: 0:", 20));
            JoinAsAlice("Room(Clone)/Players: 2/4");

            Game.Do("wait 1");
            // The hunter is found by his active controller, since the remote players' sides are
            // not known here.
            ControllerSystem hunter = System.Array.Find(Object.FindObjectsOfType<ControllerSystem>(), c => c.activeController == ControllerSystem.ActiveControllerEnum.Hunter);
            Assert.True(hunter.hunter.activeSelf);
            Assert.True((hunter.hunter.transform.position - RoundSystem.instance.spawnHunter.position).magnitude < 2);
            HunterController.SkinsClass skin = hunter.hunterController.skinSettings;
            // Assert.Same needs the very material object of the first skin, not an equal copy.
            Assert.Same(skin.skinsModel[0], skin.model.material);
        }
    }
}
