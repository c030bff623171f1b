/*
 * Builds scenes in code as the editor would. Build lays out the one map scene every map uses: a
 * camera, spawn points, a floor, a trigger box below it, three scene props, the networked Game and
 * Round objects and an NGUI interface. BuildMapCreator makes a floor and a first-person player.
 * RegisterPrefabs registers the three props and the Controller factory under the Props/ and
 * Player/ names, and Build passes the Props/ names to Resources.Load. MapButton carries the click
 * wiring that Build attaches to the kick line, kick buttons and exit button.
 */
using UnityEngine;

// The editor's wiring of an NGUI button's On Click in a map: with no method, target.SetActive(active);
// else target's method with this object's name (a kick line's name is the player's id).
public class MapButton : MonoBehaviour
{
    public GameObject target;
    public bool active;
    public string method;

    void OnClick()
    {
        if (method == null)
            target.SetActive(active);
        else
            target.SendMessage(method, name);
    }
}

// The map scenes (one layout for every map), the player's prefab "Player/Controller" and the MapCreator
// scene, as the editor would have built them.
static class MapScene
{
    static readonly string[] props = { "Barrel", "Box", "Crate" };
    /// <summary>
    /// Parallel to props: Build puts prop i at places[i], so this array must be at least as long as
    /// props.
    /// </summary>
    static readonly Vector3[] places = { new Vector3(0, 1, 11), new Vector3(5, 1, 0), new Vector3(-5, 1, 0) };

    public static void RegisterPrefabs()
    {
        foreach (string n in props)
        {
            string name = n;
            // Each factory captures its own copy of the name, so each of the three registrations
            // builds its own prop.
            EngineHost.RegisterPrefab("Props/" + name, () => Prop(name, null, null));
        }
        EngineHost.RegisterPrefab("Player/Controller", Controller);
    }

    public static void Build()
    {
        // The map camera sits 10 up and 16 back, pitched 30 degrees down toward the origin.
        Kit.Add<Camera>(Kit.Obj("Map Camera", null, new Vector3(0, 10, -16), true, "Map Camera")).transform.localEulerAngles = new Vector3(30, 0, 0);
        Kit.Obj("Spawn Hunter", null, new Vector3(-0.5f, 0, -8), true, "Spawn Hunter");
        Kit.Obj("Spawn Prop", null, new Vector3(0, 1, 8), true, "Spawn Prop").transform.localEulerAngles = new Vector3(0, 180, 0);
        Floor();
        // The trigger box is 400 by 20 by 400 and centred at y -30, so it spans y -40 to -20, well
        // below the floor's top at y 0.
        Kit.Add<SpawnTrigger>(Kit.Box("Spawn Trigger", null, new Vector3(0, -30, 0), new Vector3(400, 20, 400), null, true));

        GameObject game = Kit.Obj("Game");
        Kit.Add<PauseSystem>(game);
        Kit.Add<SpeedHackInGame>(game);
        Kit.Add<ControllersList>(game);
        PropSelectArraySystem select = Kit.Add<PropSelectArraySystem>(game);
        select.propArray = new PropController.PropsListClass[props.Length];
        ScenePropsList list = Kit.Add<ScenePropsList>(game);
        list.props = new GameObject[props.Length];
        for (int i = 0; i < props.Length; i++)
        {
            // Each selectable prop has a damage range of 10 to 20, and its prefab is loaded from
            // the name RegisterPrefabs used.
            select.propArray[i] = new PropController.PropsListClass { name = props[i], prop = (GameObject)Resources.Load("Props/" + props[i]), damage = new Vector2(10, 20) };
            list.props[i] = Kit.Box(props[i], null, places[i], new Vector3(2, 2, 2), "PropScene");
            PropScene scene = Kit.Add<PropScene>(list.props[i]);
            scene.nameProp = props[i];
            // Scene props turn by 90 degrees per index: 0, 90 and 180 for Barrel, Box and Crate.
            scene.defaultRotation = new Vector3(0, 90 * i, 0);
        }

        GameObject round = Kit.Obj("Round");
        PhotonView view = Kit.Add<PhotonView>(round);
        view.viewID = 1;
        // View id 1 is fixed, and the view observes RoundSystem.
        view.observed = Kit.Add<RoundSystem>(round);
        Kit.Add<RoundOthers>(round);
        Kit.Add<KickSystem>(round);

        Transform ui = Kit.Obj("UI Root").transform;
        NGUIRoundSystem r = Kit.Add<NGUIRoundSystem>(ui.gameObject);
        // Health and Time start hidden and the hit sprite fully transparent; the round script
        // receives them as references.
        r.healthLabel = Kit.Label("Health", ui, "100", false);
        r.timeLabel = Kit.Label("Time", ui, "", false);
        r.teamLabel = Kit.Label("Team", ui);
        r.playerNameLabel = Kit.Label("Player Name", ui);
        r.waitSprite = Kit.Obj("Wait", ui, default(Vector3), false);
        Kit.Add<UISprite>(r.waitSprite);
        r.hitSprite = Kit.Add<UISprite>(Kit.Obj("Hit", ui));
        r.hitSprite.alpha = 0;
        r.hunterController = Buttons("Hunter Controls", ui, "Fire", "Jump", "Chat");
        r.propController = Buttons("Prop Controls", ui, "Fire", "Jump", "Rotate", "StandartPosition", "Chat");
        r.spectateCameraController = Buttons("Spectate Controls", ui, "Chat");
        Kit.Add<FPSMeter>(ui.gameObject).label = Kit.Label("FPS", ui);

        GameObject line;
        Transform lines;
        // Each feed gets its template line and holder, and the same line and lines variables are
        // reused for the next feed.
        ChatSystem chat = Kit.Add<ChatSystem>(Feed("Chat", ui, true, out line, out lines));
        chat.target = line;
        chat.parent = lines;
        chat.targetInput = Kit.Add<UIInput>(Kit.Obj("Input", chat.transform));
        chat.targetInput.onSubmit.Add(Kit.Call(chat, "OnSubmit"));
        StatusGUISystem status = Kit.Add<StatusGUISystem>(Feed("Status", ui, true, out line, out lines));
        status.target = line;
        status.parent = lines;
        KickGUISystem kick = Kit.Add<KickGUISystem>(Feed("Kick", ui, false, out line, out lines));
        kick.target = line;
        kick.parent = lines;
        kick.labels = new System.Collections.Generic.List<GameObject>();
        // The kick line template gets a MapButton that sends OnSelectKick with the object's name,
        // so a line copied from it carries the same call.
        Button(line, kick.gameObject, false, "OnSelectKick");
        // With no method, Kick Button shows the kick panel and Close hides it; Exit sends OnExit
        // to Game, where PauseSystem sits.
        Button(Kit.Obj("Kick Button", ui), kick.gameObject, true, null);
        Button(Kit.Obj("Close", kick.transform), kick.gameObject, false, null);
        Button(Kit.Obj("Exit", ui), game, false, "OnExit");
    }

    public static void BuildMapCreator()
    {
        Floor();
        GameObject player = Kit.Obj("Player", null, default(Vector3), true, "Player");
        PlayerMapCreator m = Kit.Add<PlayerMapCreator>(player);
        // The CharacterController is discarded, and this rig's camera starts active, unlike the
        // hunter's.
        m.m_FPCamera = Rig(player, true, out _, out m.m_FPPlayerEventHandler, out m.m_FPController);
    }

    static void Floor()
    {
        Kit.Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
    }

    static void Button(GameObject g, GameObject target, bool active, string method)
    {
        MapButton b = Kit.Add<MapButton>(g);
        b.target = target;
        b.active = active;
        b.method = method;
    }

    // An inactive group of touch buttons, one for each qInput key.
    static GameObject Buttons(string name, Transform ui, params string[] keys)
    {
        GameObject g = Kit.Obj(name, ui, default(Vector3), false);
        for (int i = 0; i < keys.Length; i++)
        {
            // Buttons step 110 to the left from x 400 at y -250: 400, 290, 180 and so on.
            GameObject b = Kit.Obj(keys[i], g.transform, new Vector3(400 - 110 * i, -250, 0));
            Kit.Add<UISprite>(b);
            Kit.Add<qInputButton>(b).nameButton = keys[i];
        }
        return g;
    }

    // A feed of lines: an inactive label "Line" to copy and "Lines" to hold the copies.
    static GameObject Feed(string name, Transform ui, bool active, out GameObject line, out Transform lines)
    {
        GameObject g = Kit.Obj(name, ui, default(Vector3), active);
        line = Kit.Label("Line", g.transform, "", false).gameObject;
        lines = Kit.Obj("Lines", g.transform).transform;
        return g;
    }

    static GameObject Prop(string name, Transform parent, string tag)
    {
        // Props are 1.6 by 2 by 1.6 boxes with a Rigidbody and an empty PropPoint child, which
        // Controller later looks up by name.
        GameObject g = Kit.Box(name, parent, Vector3.zero, new Vector3(1.6f, 2, 1.6f), tag);
        Kit.Add<Rigidbody>(g);
        Kit.Obj("PropPoint", g.transform);
        return g;
    }

    // A UFPS rig: controller, event handler, and a camera child at the eye's height.
    static vp_FPCamera Rig(GameObject g, bool cameraActive, out CharacterController cc, out vp_FPPlayerEventHandler events, out vp_FPController controller)
    {
        cc = Kit.Add<CharacterController>(g);
        // Lifts the capsule's centre one unit so it stands on the object's origin.
        cc.center = Vector3.up;
        events = Kit.Add<vp_FPPlayerEventHandler>(g);
        controller = Kit.Add<vp_FPController>(g);
        GameObject cam = Kit.Obj("FPCamera", g.transform, new Vector3(0, 1.6f, 0), cameraActive);
        Kit.Add<Camera>(cam);
        return Kit.Add<vp_FPCamera>(cam);
    }

    /// <summary>
    /// Adds a PhotonView that observes the new component T.
    /// </summary>
    static T View<T>(GameObject g) where T : Component
    {
        PhotonView view = Kit.Add<PhotonView>(g);
        T c = Kit.Add<T>(g);
        view.observed = c;
        return c;
    }

    static void Names(GameObject g, ShowPlayerName.PlayerEnum player)
    {
        ShowPlayerName s = Kit.Add<ShowPlayerName>(g);
        s.player = player;
        // The object needs a Camera before this call; every caller adds one first.
        s.cam = g.GetComponent<Camera>();
    }

    /// <summary>
    /// Makes n new instances, so arrays read by index hold non-null entries: 13 skin materials, 5
    /// hand skins, 2 fire sounds and 4 footstep sounds.
    /// </summary>
    static T[] Blank<T>(int n) where T : new()
    {
        T[] a = new T[n];
        for (int i = 0; i < n; i++)
            a[i] = new T();
        return a;
    }

    static GameObject Controller()
    {
        GameObject root = Kit.Obj("Controller");
        Kit.Add<PhotonView>(root);
        ControllerSystem cs = Kit.Add<ControllerSystem>(root);

        GameObject h = cs.hunter = Kit.Obj("Hunter", root.transform, default(Vector3), false, "Player");
        HunterController hc = cs.hunterController = View<HunterController>(h);
        hc.m_FPCamera = Rig(h, false, out hc.m_CharacterController, out hc.m_FPPlayerEventHandler, out hc.m_FPController);
        // The hunter starts inactive with its controller disabled.
        hc.m_FPController.enabled = false;
        hc.m_Animator = Kit.Add<Animator>(h);
        hc.m_Transform = h.transform;
        GameObject model = Kit.Obj("Model", h.transform);
        hc.playerSkins = new[] { model };
        hc.skinSettings = new HunterController.SkinsClass { skinsModel = Blank<Material>(13), model = Kit.Add<Renderer>(model) };
        GameObject weapon = Kit.Obj("Weapon", hc.m_FPCamera.transform);
        hc.m_FPWeapon = Kit.Add<vp_FPWeapon>(weapon);
        SetHandSkin hand = Kit.Add<SetHandSkin>(weapon);
        hand.skins = Blank<Material>(5);
        hand.model = Kit.Add<Renderer>(Kit.Obj("Hands", weapon.transform));
        hc.fireSettings = new HunterController.FireClass { fireSounds = Blank<AudioClip>(2), source = Kit.Add<AudioSource>(weapon) };
        hc.footstepSettings = new HunterController.FootstepClass { sounds = Blank<AudioClip>(4), source = Kit.Add<AudioSource>(h) };
        hc.muzzleSettings = new HunterController.MuzzleClass
        {
            muzzle = Kit.Obj("Muzzle", weapon.transform, new Vector3(0, 0, 1), false).transform,
            muzzleSkin = Kit.Obj("Muzzle Skin", model.transform, new Vector3(0.3f, 1.3f, 0.8f), false)
        };
        Names(hc.m_FPCamera.gameObject, ShowPlayerName.PlayerEnum.Hunter);

        GameObject p = cs.prop = Kit.Obj("Prop", root.transform, default(Vector3), false);
        PropController pc = cs.propController = View<PropController>(p);
        Transform parent = Kit.Obj("Props", p.transform).transform;
        GameObject d = Prop("Default", parent, "Player Prop");
        // The default prop sits on layer 10, and the prop camera's mask ~(1 << 10) sets every bit
        // except bit 10, so that layer is left out.
        d.layer = 10;
        Kit.Add<PropGrounded>(d);
        Transform point = d.transform.FindChild("PropPoint");
        Vector2 damage = new Vector2(10, 20);
        pc.defaultProp = new PropController.DefaultPropClass { name = d.name, gameObject = d, rigidbody = d.rigidbody, transform = d.transform, propPoint = point, damage = damage };
        // The selected prop starts as the default prop, with the same object and damage; Host's
        // show command prints selectProp's object as the prop body.
        pc.selectProp = new PropController.SelectPropClass { name = d.name, gameObject = d, rigidbody = d.rigidbody, transform = d.transform, damage = damage };
        GameObject cam = Kit.Obj("PropCamera", p.transform, default(Vector3), false);
        Kit.Add<Camera>(cam);
        Names(cam, ShowPlayerName.PlayerEnum.Prop);
        pc.cameraSettings = new PropController.CameraClass { camera = cam.transform, propParent = parent, propPoint = point, layerMask = ~(1 << 10) };
        pc.controllerSettings = new PropController.ControllerClass();
        pc.isMove = true;

        GameObject s = cs.spectateCamera = Kit.Obj("SpectateCamera", root.transform, default(Vector3), false);
        Kit.Add<Camera>(s);
        Names(s, ShowPlayerName.PlayerEnum.Spectate);
        cs.spectateCameraController = Kit.Add<SpectateCamera>(s);
        return root;
    }
}
