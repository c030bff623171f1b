/*
 * Builds the Menu scene in code. It creates seven panels under UI Root, of which only Menu starts
 * shown, and gives each other panel a Back button to Menu. The System object holds the message
 * panel, simple label, Photon, map download and cloud scripts. MenuButton carries the click
 * wiring: with a target it sends method, and otherwise it shows the panel of that name, so panel
 * names serve as navigation keys. Build reads Host.server, Host.mapsUrl and Host.maps, so
 * Host.Setup must have filled them first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

// An NGUI button's On Click as the editor wires it: calls the target's method, or, with no target, shows
// the panel named by method.
public class MenuButton : MonoBehaviour
{
    public GameObject target;
    public string method;

    void OnClick()
    {
        if (target != null)
            target.SendMessage(method);
        else
            mPanelSystem.Show(method);
    }
}

// The Menu scene: "UI Root" holds the panels (hidden together by mPanelSystem.HideAll); "System" the
// scripts that stay active while they are hidden, the message panel and the one-line label.
static class MenuScene
{
    public static void Build()
    {
        GameObject sys = Kit.Obj("System"), ui = Kit.Obj("UI Root");
        // The count 7 used below must match these seven names.
        string[] names = "Menu PlayGame CreateServer Cloud Account Shop Options".Split(' ');
        Transform[] p = new Transform[7];
        var panels = Kit.Add<mPanelSystem>(sys);
        panels.panelsRoot = ui;
        panels.panels = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            p[i] = (panels.panels[i] = Kit.Obj(names[i], ui.transform, Vector3.zero, i == 0)).transform;
            if (i > 0)
                Button(p[i], "Back", null, "Menu");
        }
        panels.defaultPanel = panels.panels[0];

        var message = Kit.Add<mMessagePanel>(sys);
        message.messagePanel = Kit.Obj("Message", sys.transform, Vector3.zero, false);
        message.textLabel = Kit.Label("Text", message.messagePanel.transform);
        // The message button sends OnButtonClick to System, and its label is the button's Label
        // child.
        message.buttonLabel = Kit.Label("Label", Button(message.messagePanel.transform, "Button", sys, "OnButtonClick"));
        var simple = Kit.Add<mSimpleLabel>(sys);
        simple.textLabel = Kit.Label("Label", sys.transform, "", false);
        simple.simpleLabel = simple.textLabel.gameObject;
        var photon = Kit.Add<mPhotonSettings>(sys);
        // All four regions point at the one configured server.
        photon.regions = new string[] { Host.server, Host.server, Host.server, Host.server };
        photon.selectServerID = new string[] { "app-1", "app-2" };
        var download = Kit.Add<mDownloadMap>(sys);
        // Downloading is on only when --maps was given, and each map name becomes an entry with an
        // empty TextAsset named after it.
        download.downloadMaps = Host.mapsUrl != null;
        download.mapsList = Host.maps.ConvertAll(m => new mDownloadMap.MapClass { mapName = m, map = new TextAsset("", new byte[0], m) }).ToArray();
        Kit.Add<mCloudSystem>(sys);

        Button(p[0], "Connect", sys, "OnConnectToPhoton");
        // Indexes 4 to 6 give Menu buttons for the Account, Shop and Options panels.
        for (int i = 4; i < 7; i++)
            Button(p[0], names[i], null, names[i]);
        var region = Kit.Add<mSelectRegion>(Kit.Obj("Region", p[0]));
        region.selectRegionBackground = Kit.Add<UISprite>(Kit.Obj("Background", region.transform)).transform;
        Kit.Add<mSelectServer>(Kit.Obj("Server", p[0])).selectServer = 0;
        var language = Kit.Add<mLanguage>(Kit.Obj("Language", p[0]));
        language.label = Kit.Label("Label", language.transform);
        var others = Kit.Add<mOthers>(Kit.Obj("Others", p[0]));
        others.versionLabel = Kit.Label("Version", others.transform);
        others.logo = Kit.Label("Logo", others.transform);

        var list = Kit.Add<mSelectList>(Kit.Obj("Rooms", p[1]));
        list.root = Kit.Add<UIScrollView>(list.gameObject);
        list.gamePlayers = Kit.Label("Online", p[1]);
        var room = Kit.Add<mSelectListRoomButton>(list.roomButton = Kit.Obj("Room", p[1], Vector3.zero, false));
        room.serverName = Kit.Label("Name", room.transform);
        room.mapName = Kit.Label("Map", room.transform);
        room.maxPlayers = Kit.Label("Players", room.transform);
        room.backgroundSprite = Kit.Add<UISprite>(Kit.Obj("Background", room.transform));
        Button(p[1], "Create", null, "CreateServer");
        Button(p[1], "Refresh", list.gameObject, "UpdateListClick");

        var create = Kit.Add<mCreateServer>(p[2].gameObject);
        create.maxPlayers = 4;
        create.serverName = Kit.Add<UIInput>(Kit.Obj("Name", p[2]));
        create.serverName.onSubmit.Add(Kit.Call(create, "OnSubmitServerName"));
        // The label under the slider starts at 4, matching maxPlayers.
        create.maxPlayersLabel = Kit.Label("Label", Slider(p[2], "MaxPlayers", create, "SetMaxPlayers", 0).transform, "4");
        var select = Kit.Add<mSelectMap>(p[2].gameObject);
        // Map selection follows the same download flag as mDownloadMap.
        select.downloadMaps = download.downloadMaps;
        select.labelRoot = Kit.Obj("Maps", p[2]).transform;
        select.label = Kit.Label("Map", p[2], "", false);
        Button(p[2], "SelectMap", p[2].gameObject, "GetMaps");

        Button(p[3], "Save", sys, "OnSaveData");
        Button(p[3], "Load", sys, "OnLoadData");
        Button(p[4], "Cloud", sys, "OnCloudClick");

        var coins = Kit.Add<mShopCoinsLabel>(Kit.Obj("Coins", p[5]));
        coins.label = Kit.Add<UILabel>(coins.gameObject);
        foreach (string name in "HealthSkillHunter SpeedSkillHunter JumpSkillHunter DamageSkillHunter HealthSkillProps SpeedSkillProps JumpSkillProps".Split(' '))
        {
            var skill = Kit.Add<mShopSkill>(Kit.Obj(name, p[5]));
            skill.prefsName = name;
            // Prices per level are 100, 200, 400 and 800, converted from int to ObscuredInt.
            skill.coins = new ObscuredInt[] { 100, 200, 400, 800 };
            skill.labelCoins = Kit.Label("Price", skill.transform);
            skill.labelPercent = Kit.Label("Level", skill.transform);
            skill.buyButton = Button(skill.transform, "Buy", skill.gameObject, "Buy").gameObject;
        }

        var graphics = Kit.Add<GraphicsSystem>(Kit.Obj("Graphics", p[6]));
        graphics.slider = Slider(graphics.transform, "Slider", graphics, "SaveGraphics", 1);
        graphics.label = Kit.Label("Label", graphics.transform);
        var sensitivity = Kit.Add<SensitivitySettings>(Kit.Obj("Sensitivity", p[6]));
        sensitivity.labelX = Kit.Label("Label", (sensitivity.sliderX = Slider(sensitivity.transform, "X", sensitivity, "X", 0.5f)).transform);
        sensitivity.labelY = Kit.Label("Label", (sensitivity.sliderY = Slider(sensitivity.transform, "Y", sensitivity, "Y", 0.5f)).transform);
        var fps = Kit.Add<FPSMeter>(Kit.Obj("FPS", p[6]));
        fps.label = Kit.Label("Label", fps.transform);
        Transform buttons = Kit.Obj("Buttons", p[6]).transform;
        string[] keys = "Fire Jump Rotate StandartPosition Chat".Split(' ');
        for (int i = 0; i < keys.Length; i++)
        {
            // Keys step 100 to the right from x -200 at y -150: -200, -100, 0, 100 and 200.
            GameObject key = Kit.Obj(keys[i], buttons, new Vector3(-200 + 100 * i, -150, 0));
            Kit.Add<UISprite>(key);
            Kit.Add<ChangeButtons>(key).nameButton = keys[i];
        }
        // The first child is the Fire key; this runs after the loop, while Reset itself is added
        // as a later child.
        Button(buttons, "Reset", buttons.GetChild(0).gameObject, "OnResetButtons");
    }

    /// <summary>
    /// Returns the transform so callers can hang labels under the button.
    /// </summary>
    static Transform Button(Transform parent, string name, GameObject target, string method)
    {
        var button = Kit.Add<MenuButton>(Kit.Obj(name, parent));
        button.target = target;
        button.method = method;
        return button.transform;
    }

    // A slider at its start value whose onChange calls method.
    static UISlider Slider(Transform parent, string name, MonoBehaviour target, string method, float value)
    {
        var slider = Kit.Add<UISlider>(Kit.Obj(name, parent));
        slider.value = value;
        slider.onChange.Add(Kit.Call(target, method));
        return slider;
    }
}
