using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void M1_ConnectShowsTheRoomsAndAgainGoesStraightThere()
    {
        // Serve drops any connection left by an earlier test and starts the shared server only
        // once, so Start then finds no live connection.
        Game.Serve();
        Game.Start("--server", Game.Server);
        // The label is read in the same batch as the click, with no wait frame between them, so it
        // shows the pending state.
        Assert.Contains("System/Label: Connecting...", Game.Do("send \"UI Root/Menu/Connect\" OnClick", "show"));
        Assert.True(Game.Shows("UI Root/PlayGame/Online: Players online:"));

        // Going back and connecting again while still connected is expected to skip the connecting
        // label and open the room list at once.
        Game.Do("send \"UI Root/PlayGame/Back\" OnClick", "send \"UI Root/Menu/Connect\" OnClick");
        Assert.DoesNotContain("Connecting...", Game.Show());
        Assert.Contains("UI Root/PlayGame/Online", Game.Show());

        // Another server while connected: the old connection is dropped and the new one made.
        Game.Do("send \"UI Root/PlayGame/Back\" OnClick", "send \"UI Root/Menu/Server\" OnSelectServer02", "send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Game.Shows("UI Root/PlayGame/Online: Players online:"));
    }

    [Fact]
    public void M1_NoServerShowsTheFailureThenTheMenu()
    {
        Game.Start("--server", "127.0.0.2");
        Game.Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Game.Shows("System/Label: No network connecting"));
        Assert.True(Game.Shows("UI Root/Menu/Language/Label"));

        // A server started afterwards on that same address lets the next Connect succeed; it is
        // fresh, so this player is the only one online and the count reads 1.
        PhotonServer.Server late = new PhotonServer.Server();
        late.Start("127.0.0.2", 5055);
        Game.Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Game.Shows("UI Root/PlayGame/Online: Players online: 1"));
        late.Stop();
    }

    [Fact]
    public void M1_TheServerGoneShowsNoNetwork()
    {
        PhotonServer.Server gone = new PhotonServer.Server();
        gone.Start("127.0.0.9", 5055);
        Game.Start("--server", "127.0.0.9");
        Game.Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Game.Shows("UI Root/PlayGame/Online"));
        // The server stops while this player is connected, and the game is expected to notice the
        // lost connection on its own.
        gone.Stop();
        Assert.True(Game.Shows("System/Label: No network connecting"));
    }

    [Fact]
    public void M3_CreateRoomFromTheFormLoadsTheMap()
    {
        Game.Connect("Alice");
        // A slider value of 0.35 gives 8 players, the same pair as in the theory below.
        Game.Do("send \"UI Root/PlayGame/Create\" OnClick", "wait 0.1", "type \"UI Root/CreateServer/Name\" Shitty Den",
                "slide \"UI Root/CreateServer/MaxPlayers\" 0.35", "send \"UI Root/CreateServer/SelectMap\" OnClick");
        string shown = Game.Show();
        Assert.Contains("UI Root/CreateServer/MaxPlayers/Label: 8", shown);
        Assert.Contains("UI Root/CreateServer/Maps/Station: Station", shown);
        Assert.Contains("UI Root/CreateServer/Maps/Garage: Garage", shown);
        // The typed name comes back with its first four characters replaced by asterisks, and the
        // room keeps that starred name.
        Assert.Equal("****ty Den", mCreateServer.instance.serverName.value);

        Game.Do("send \"UI Root/CreateServer\" OnSelectMap Garage");
        Assert.True(Game.Until(() => Application.loadedLevelName == "Garage"));
        Assert.Equal("****ty Den", PhotonNetwork.room.name);
        Assert.Equal(8, PhotonNetwork.room.maxPlayers);
        // The map chosen in the form travels in the room's custom properties, not only as the
        // loaded scene.
        Assert.Equal("Garage", RoomCustomPropertiesStatic.GetMapName(PhotonNetwork.room));
    }

    /// <summary>
    /// Each row pairs a slider value with the expected count; the counts run from 4 to 16 in steps
    /// of 2, seven positions across the slider.
    /// </summary>
    [Theory]
    [InlineData(0f, 4)]
    [InlineData(0.165f, 6)]
    [InlineData(0.35f, 8)]
    [InlineData(0.5f, 10)]
    [InlineData(0.65f, 12)]
    [InlineData(0.85f, 14)]
    [InlineData(1f, 16)]
    public void M3_MaxPlayersFollowTheSliderSteps(float value, int players)
    {
        Game.Start();
        // The panel is opened directly, so no server or connection is needed; one wait frame runs
        // before the slide.
        mPanelSystem.Show("CreateServer");
        // InvariantCulture keeps the decimal point in the command, since a culture such as German
        // would write 0,165.
        Game.Do("wait 0.1", "slide \"UI Root/CreateServer/MaxPlayers\" " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal(players, mCreateServer.instance.maxPlayers);
    }

    [Fact]
    public void M3_AnEmptyRoomNameGetsANumber()
    {
        Game.Start();
        mPanelSystem.Show("CreateServer");
        // The quoted empty text clears the name, and the form is expected to fill in "Room" and a
        // number.
        Game.Do("wait 0.1", "type \"UI Root/CreateServer/Name\" \"\"");
        Assert.Matches("^Room [0-9]+$", mCreateServer.instance.serverName.value);
    }

    [Fact]
    public void M3_DownloadedMapListAndBundle()
    {
        // A Guid in the folder name keeps each run's files apart in the shared temp folder.
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "maps-" + System.Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(folder);
        // No file named Dock is written, so the bytes 1, 2, 3 checked below can only come from
        // DockWeb; the test thus expects the game to fetch the listed bundle path with Web
        // appended.
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "DockWeb"), new byte[] { 1, 2, 3 });
        string bundle = new System.Uri(System.IO.Path.Combine(folder, "Dock")).AbsoluteUri;
        // The list holds one entry: map name, bundle URL and version 2, the version checked on the
        // room at the end.
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "maps.json"), "[[\"Station\",\"" + bundle + "\",2]]");
        Game.Serve();
        // File URIs make the downloads read from disk instead of the network.
        Game.Start("--server", Game.Server, "--maps", new System.Uri(System.IO.Path.Combine(folder, "maps.json")).AbsoluteUri);
        Game.Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Game.Shows("UI Root/PlayGame/Online"));
        Game.Do("send \"UI Root/PlayGame/Create\" OnClick", "send \"UI Root/CreateServer/SelectMap\" OnClick");
        Assert.True(Game.Shows("UI Root/CreateServer/Maps/Station: Station"));
        // Only maps from the downloaded list are offered, so the built-in Garage must be missing.
        Assert.DoesNotContain("Garage", Game.Show());

        Game.Do("send \"UI Root/CreateServer\" OnSelectMap Station");
        Assert.True(Game.Until(() => Application.loadedLevelName == "Station"));
        Assert.Equal(new byte[] { 1, 2, 3 }, AssetBundleSystem.bundle.bytes);
        Assert.Equal(2, RoomCustomPropertiesStatic.GetMapVersion(PhotonNetwork.room));
    }

    [Fact]
    public void M5_ShopBuysASkillWithEnoughCoins()
    {
        Game.Start();
        // 250 coins buy the first level; the trace below gives a cost of 100 (250 to 150) and a
        // next price of 200.
        ObscuredPrefs.SetInt("Coins", 250);
        Game.Do("send \"UI Root/Menu/Shop\" OnClick", "wait 0.1");
        Assert.Contains("UI Root/Shop/Coins: 250 coins", Game.Show());

        Game.Do("send \"UI Root/Shop/SpeedSkillHunter/Buy\" OnClick");
        string shown = Game.Show();
        Assert.Contains("UI Root/Shop/Coins: 150 coins", shown);
        Assert.Contains("UI Root/Shop/SpeedSkillHunter/Price: 200 coins", shown);
        Assert.Contains("UI Root/Shop/SpeedSkillHunter/Level: 1/4", shown);
        Assert.Equal(1, ObscuredPrefs.GetInt("SpeedSkillHunter"));

        // 150 coins are below the 200 price, so the second buy must leave both coins and level
        // unchanged.
        Game.Do("send \"UI Root/Shop/SpeedSkillHunter/Buy\" OnClick");
        Assert.Contains("UI Root/Shop/Coins: 150 coins", Game.Show());
        Assert.Equal(1, ObscuredPrefs.GetInt("SpeedSkillHunter"));
    }

    [Fact]
    public void M5_TheTopLevelHidesTheBuyButton()
    {
        Game.Start();
        ObscuredPrefs.SetInt("Coins", 1000);
        // Starting from level 3 with 1000 coins, one buy reaches 4/4 and leaves 200, so the last
        // level costs 800.
        ObscuredPrefs.SetInt("JumpSkillProps", 3);
        Game.Do("send \"UI Root/Menu/Shop\" OnClick", "wait 0.1", "send \"UI Root/Shop/JumpSkillProps/Buy\" OnClick");
        string shown = Game.Show();
        Assert.Contains("UI Root/Shop/JumpSkillProps/Level: 4/4", shown);
        Assert.Contains("UI Root/Shop/Coins: 200 coins", shown);
        Assert.DoesNotContain("JumpSkillProps/Price", shown);
        // At the top level the Buy button is deactivated, not just left without a price.
        Assert.False(GameObject.Find("JumpSkillProps").transform.FindChild("Buy").gameObject.activeSelf);
    }

    [Fact]
    public void M6_OptionsSaveGraphicsSensitivityAndButtonPlaces()
    {
        Game.Start();
        // Slider 0.4 gives graphics level 3 and sensitivity 0.8 gives 8; a second of frames runs
        // first so the FPS label holds a number when checked.
        Game.Do("send \"UI Root/Menu/Options\" OnClick", "slide \"UI Root/Options/Graphics/Slider\" 0.4",
                "slide \"UI Root/Options/Sensitivity/X\" 0.8", "wait 1");
        string shown = Game.Show();
        Assert.Contains("UI Root/Options/Graphics/Label: 3", shown);
        Assert.Equal(3, PlayerPrefs.GetInt("Graphics"));
        Assert.Contains("UI Root/Options/Sensitivity/X/Label: X: 8", shown);
        Assert.Equal(8, PlayerPrefs.GetInt("Mouse X"));
        Assert.Matches("UI Root/Options/FPS/Label: [0-9.]+ FPS", shown);

        // Dragging by 10,5 from the reset place (-100, -150) gives (-90, -145), saved once the
        // press ends; the double click saves a scale of 1.1.
        Game.Do("send \"UI Root/Options/Buttons/Jump\" OnDrag 10,5", "send \"UI Root/Options/Buttons/Jump\" OnPress false",
                "send \"UI Root/Options/Buttons/Jump\" OnDoubleClick");
        Assert.Equal(new Vector3(-90, -145, 0), PlayerPrefsPlus.GetVector3("JumpPosition"));
        Assert.Equal(Vector3.one * 1.1f, PlayerPrefsPlus.GetVector3("JumpScale"));

        // Reset puts the saved place back and returns the button's scale to 1.
        Game.Do("send \"UI Root/Options/Buttons/Reset\" OnClick");
        Assert.Equal(new Vector3(-100, -150, 0), PlayerPrefsPlus.GetVector3("JumpPosition"));
        Assert.Equal(Vector3.one, GameObject.Find("Jump").transform.localScale);
    }

    [Fact]
    public void M7_LanguageSwitchesAndIsKept()
    {
        Game.Start();
        Assert.Contains("UI Root/Menu/Language/Label: ENG", Game.Show());
        Game.Do("send \"UI Root/Menu/Language\" OnClick");
        Assert.Contains("UI Root/Menu/Language/Label: RUS", Game.Show());
        Assert.Equal("Russia", PlayerPrefs.GetString("Language"));

        Game.Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.Contains("System/Label: Подключение...", Game.Show());
        // Localization is static and outlives this test, so English is set back for the tests that
        // check English labels.
        Localization.language = "English";
    }

    [Fact]
    public void M8_CloudSignsInSavesAndLoads()
    {
        Game.Start();
        ObscuredPrefs.SetInt("Coins", 70);
        ObscuredPrefs.SetInt("Kills", 5);
        ObscuredPrefs.SetBool("BuySkin3", true);
        Game.Do("send \"UI Root/Menu/Account\" OnClick", "send \"UI Root/Account/Cloud\" OnClick");
        // The first Cloud click signs in; only the second, once signed in, opens the panel with
        // Save.
        Assert.True(Prime31.PlayGameServices.isSignedIn());
        Game.Do("send \"UI Root/Account/Cloud\" OnClick");
        Assert.NotNull(GameObject.Find("Save"));

        Game.Do("send \"UI Root/Cloud/Save\" OnClick");
        // The values are zeroed after saving, so matching values after Load must come from the
        // saved snapshot.
        ObscuredPrefs.SetInt("Coins", 0);
        ObscuredPrefs.SetInt("Kills", 0);
        ObscuredPrefs.SetBool("BuySkin3", false);
        Game.Do("send \"UI Root/Account/Cloud\" OnClick", "send \"UI Root/Cloud/Load\" OnClick");
        Assert.Equal(70, ObscuredPrefs.GetInt("Coins"));
        Assert.Equal(5, ObscuredPrefs.GetInt("Kills"));
        Assert.True(ObscuredPrefs.GetBool("BuySkin3"));
    }

    [Fact]
    public void M8_ALoadThatFailsShowsTheError()
    {
        Game.Start();
        // Signing in beforehand makes the first Cloud click open the cloud panel straight away.
        Prime31.PlayGameServices.authenticate();
        Game.Do("send \"UI Root/Menu/Account\" OnClick", "send \"UI Root/Account/Cloud\" OnClick");
        // The failure event is sent by hand with its message, and the game is expected to show
        // that message after "Error: ".
        GameObject.Find("System").GetComponent<mCloudSystem>().SendMessage("loadSnapshotFailedEvent", "No snapshot Test");
        Assert.Contains("System/Label: Error: No snapshot Test", Game.Show());
        // After the error the Account panel is expected back within 5 seconds.
        Assert.True(Game.Until(() => GameObject.Find("Account") != null, 5));
    }

    [Fact]
    public void M9_OthersShowTheVersionLinksAndPayForVideo()
    {
        Game.Start();
        ObscuredPrefs.SetInt("Coins", 10);
        Assert.Contains("UI Root/Menu/Others/Version: 1.0", Game.Show());
        // Every command's printed output is captured together, so the OpenURL, Share and Quit
        // lines can all be checked at once.
        string said = Game.Do("send \"UI Root/Menu/Others\" OpenForum", "send \"UI Root/Menu/Others\" Share",
                              "send \"UI Root/Menu/Others\" OnAchievements", "send \"UI Root/Menu/Others\" OnWatchVideo",
                              "send \"UI Root/Menu/Others\" OnExit");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER", said);
        Assert.Contains("Share", said);
        Assert.Contains("Quit", said);
        // Watching a video turns 10 coins into 40, a reward of 30.
        Assert.Equal(40, ObscuredPrefs.GetInt("Coins"));
    }

    [Fact]
    public void M10_AMessageFromAGameShowsInTheMenu()
    {
        Game.Start("--scene", "HOTweenExample");
        // The message is sent from another scene before the Menu loads and is expected to show
        // once it has loaded.
        SendMessageToMenu.SendMessage("Speed Hack");
        Game.Do("wait 0.1");
        Application.LoadLevel("Menu");
        Assert.True(Game.Shows("System/Label: Speed Hack"));
        // While the message is up the menu stays hidden; it is expected back within 5 seconds and
        // the message gone.
        Assert.DoesNotContain("UI Root/Menu", Game.Show());
        Assert.True(Game.Shows("UI Root/Menu/Language/Label", 5));
        Assert.DoesNotContain("Speed Hack", Game.Show());
    }

    [Fact]
    public void M10_TheMessagePanelRunsItsButton()
    {
        Game.Start();
        bool clicked = false;
        // The callback only sets a flag, so clicking the panel's button can be checked directly.
        mMessagePanel.ShowMessagePanel("Update the game", "OK", () => clicked = true);
        string shown = Game.Show();
        Assert.Contains("System/Message/Text: Update the game", shown);
        Assert.Contains("System/Message/Button/Label: OK", shown);
        Assert.DoesNotContain("UI Root/Menu", shown);
        Game.Do("send \"System/Message/Button\" OnClick");
        Assert.True(clicked);
        // Hiding the panel with "Shop" is expected to open the Shop panel in place of the menu.
        mMessagePanel.HideMessagePanel("Shop");
        Assert.Contains("UI Root/Shop/Coins", Game.Show());
    }
}
