/*
 * Starts single-player scenes and a one-player room, then checks movement, input and prop
 * behaviour through transforms and input state. AloneAsProp connects and can store a saved Vector3
 * under a key before creating the room. It then waits for the waiting status and returns the local
 * prop controller for the prop tests. The other tests start a scene by name and read its objects
 * directly.
 */
using UnityEngine;
using Xunit;

// The jobs one player runs: the map creator, the tween example, the controls, and a prop alone in a room.
public class SceneTests
{
    [Fact]
    public void G10_TheMapCreatorWalksJumpsAndLooks()
    {
        Game.Start("--scene", "MapCreator");
        Transform player = GameObject.Find("Player").transform;
        // The half-second wait lets the player settle before its start position is taken.
        Game.Do("wait 0.5");
        Vector3 start = player.position;
        Game.Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.True(player.position.z - start.z > 2);

        // Turning with Mouse X first makes the next forward walk change x by more than half a
        // unit.
        Game.Do("axis \"Mouse X\" 1", "wait 0.3", "axis \"Mouse X\" 0", "axis Vertical 1", "wait 0.5", "axis Vertical 0");
        Assert.True(Mathf.Abs(player.position.x - start.x) > 0.5f);

        float ground = player.position.y;
        Game.Do("key Jump down", "wait 0.2");
        Assert.True(player.position.y > ground + 0.2f);
        Game.Do("key Jump up", "wait 1");
        // One second after the jump the player must be back within 0.05 of the ground height.
        Assert.True(Mathf.Abs(player.position.y - ground) < 0.05f);
    }

    [Fact]
    public void G11_TheTweenExampleLoopsPositionRotationAndAlpha()
    {
        // Start and Do return the text said, so said collects the tween messages across both
        // calls.
        string said = Game.Start("--scene", "HOTweenExample");
        GameObject sprite = GameObject.Find("Sprite");
        said += Game.Do("wait 1.2");
        Assert.Contains("Start HOTween Position", said);
        Assert.Contains("Complete HOTween Position", said);
        Assert.Equal(Vector3.one * 50, sprite.transform.localPosition);

        said = Game.Do("wait 1");
        Assert.Contains("Complete HOTween Rotation", said);
        // The z angle must be 180 to one decimal place.
        Assert.Equal(180, sprite.transform.localEulerAngles.z, 1);
        Assert.True(sprite.GetComponent<UISprite>().alpha < 1);
        Assert.Contains("Complete HOTween Alpha", Game.Do("wait 1"));
        Assert.True(sprite.GetComponent<UISprite>().alpha < 0.5f);
    }

    // Alice alone in her room waits as a prop, with the prop's touch buttons.
    static PropController AloneAsProp(string savedPlace = null)
    {
        Game.Connect("Alice");
        // The position is stored before the room is created, and the Rotate button is later
        // expected at it.
        if (savedPlace != null)
            PlayerPrefsPlus.SetVector3(savedPlace, new Vector3(12, 34, 0));
        Game.CreateRoom("Solo");
        Assert.True(Game.Shows("UI Root/Status/Lines/Line(Clone): Waiting players"));
        Game.Do("wait 0.5");
        return ControllerSystem.instance.propController;
    }

    [Fact]
    public void G12_KeysAndTouchButtonsReachqInput()
    {
        AloneAsProp("RotatePosition");
        Game.Do("key Rotate down", "wait 0.1");
        Assert.True(qInput.GetKey("Rotate"));
        Game.Do("key Rotate up", "wait 0.1");
        Assert.False(qInput.GetKey("Rotate"));

        GameObject jump = GameObject.Find("UI Root").transform.FindChild("Prop Controls/Jump").gameObject;
        Assert.True(jump.activeInHierarchy);
        // Pressing the touch Jump button sets the Jump key and dims the button to alpha 0.5.
        // Releasing it clears the key and restores alpha 1.
        Game.Do("send \"UI Root/Prop Controls/Jump\" OnPress true", "wait 0.2");
        Assert.True(qInput.GetKey("Jump"));
        Assert.Equal(0.5f, jump.GetComponent<UISprite>().alpha, 2);
        Game.Do("send \"UI Root/Prop Controls/Jump\" OnPress false", "wait 0.2");
        Assert.False(qInput.GetKey("Jump"));
        Assert.Equal(1f, jump.GetComponent<UISprite>().alpha, 2);
        Assert.Equal(new Vector3(12, 34, 0), GameObject.Find("UI Root").transform.FindChild("Prop Controls/Rotate").localPosition);
    }

    [Fact]
    public void G3_APropTurnsIntoTheScenePropItAimsAt()
    {
        PropController prop = AloneAsProp();
        // A prop that is already a Barrel is first turned into a Box, so aiming and firing can be
        // seen turning it into the Barrel.
        if (prop.selectProp.name == "Barrel")
            prop.photonView.RPC("OnCreateProp", PhotonTargets.All, "Box", Vector3.zero);
        Game.Do("wait 0.5", "key Fire down", "wait 0.2", "key Fire up", "wait 0.5");
        Assert.Equal("Barrel", prop.selectProp.name);
        Assert.True(prop.selectProp.gameObject.activeSelf);
        Assert.Equal("Player Prop", prop.selectProp.gameObject.tag);

        // Two scene props on the line of sight: the nearer one is taken.
        ScenePropsList.instance.props[2].transform.position = new Vector3(0, 1, 10);
        Game.Do("key Fire down", "wait 0.2", "key Fire up", "wait 0.5");
        Assert.Equal("Crate", prop.selectProp.name);
    }

    [Fact]
    public void G3_APropRotatesJumpsFromTheGroundAndMoves()
    {
        PropController prop = AloneAsProp();
        Transform body = prop.selectProp.transform;
        Game.Do("key Rotate down", "wait 0.5", "key Rotate up");
        Assert.NotEqual(prop.selectProp.defaultRotation, body.localEulerAngles);
        // StandartPosition brings the y rotation back to the prop's default.
        Game.Do("key StandartPosition down", "wait 0.1", "key StandartPosition up", "wait 0.05");
        Assert.Equal(prop.selectProp.defaultRotation.y, body.localEulerAngles.y, 1);

        // Jump is only tested once the prop is grounded.
        Game.Do("wait 0.5");
        Assert.True(prop.controllerSettings.grounded);
        float ground = body.position.y;
        Game.Do("key Jump down", "wait 0.2", "key Jump up");
        Assert.True(body.position.y > ground + 0.3f);
        Assert.False(prop.controllerSettings.grounded);
        float rising = prop.selectProp.rigidbody.velocity.y;
        Game.Do("key Jump down", "wait 0.1", "key Jump up");
        // A second press in the air must not add upward speed: the vertical velocity is lower than
        // before.
        Assert.True(prop.selectProp.rigidbody.velocity.y < rising);

        // The 1.5-second wait lets the prop land before it walks.
        Game.Do("wait 1.5");
        float z = body.position.z;
        Game.Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.True(body.position.z > z + 0.3f);
    }

    [Fact]
    public void G3_APropFallenOutOfTheMapIsBackAtTheSpawn()
    {
        PropController prop = AloneAsProp();
        prop.selectProp.transform.position = new Vector3(30, -15, 30);
        // A prop placed below the map must be back within 2 units of the prop spawn within 3
        // seconds.
        Assert.True(Game.Until(() => (prop.selectProp.transform.position - RoundSystem.instance.spawnProp.position).magnitude < 2, 3));
    }

    [Fact]
    public void G9_ExitAndALongPauseLeaveForTheMenu()
    {
        AloneAsProp();
        Game.Do("send \"UI Root/Exit\" OnClick");
        Assert.True(Game.Until(() => Application.loadedLevelName == "Menu"));
        Assert.False(PhotonNetwork.inRoom);
        // After leaving, five seconds pass without the room's waiting status showing.
        Assert.DoesNotContain("Waiting players", Game.Do("wait 5", "show"));

        Game.Do("send \"UI Root/Menu/Connect\" OnClick");
        Assert.True(Game.Shows("UI Root/PlayGame/Online"));
        Game.CreateRoom("Solo");
        // Nine seconds of pause still leave the map loaded, and the menu must follow within the
        // next 3 seconds.
        Game.Do("wait 0.5", "pause", "wait 9");
        Assert.Equal("Station", Application.loadedLevelName);
        Assert.True(Game.Until(() => Application.loadedLevelName == "Menu", 3));
    }
}
