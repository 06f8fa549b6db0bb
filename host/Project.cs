/*
 * Fills the engine's layer names and script execution order, builds the prefabs, then registers
 * four scenes by build index, each with the method that creates its objects in code. Indexes 0 and
 * 1 share the loading screen, 2 is the lobby and GameScene is the match. Scripts are wired through
 * public fields or through With, under the names of their serialized private fields such as
 * joinGame's roomListParent.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static Editor;

/// <summary>
/// The project's settings (layers, script execution order), its build settings and the scenes the
/// editor would have saved, built in code in their plainest form.
/// </summary>
static class Project
{
    public const int GameScene = 3;

    public static void Setup()
    {
        // Each position is a layer number, and null leaves layers 3, 6 and 7 unnamed, which puts
        // Weapon at 8, LocalPlayer at 9, RemotePlayer at 10, DontDraw at 11 and PlayerBigCollider
        // at 12.
        string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Weapon", "LocalPlayer", "RemotePlayer", "DontDraw", "PlayerBigCollider" };
        // Overwrites the first 13 entries of Engine.Layers and leaves any later ones as they were.
        layers.CopyTo(Engine.Layers, 0);
        // A grenade's fuse runs before the thrower looks at it, so one that goes off in the hand is
        // still there to be counted.
        Engine.ExecutionOrder[typeof(grenade_base)] = -100;

        Prefabs.Build();
        Engine.RegisterScene(0, "Loading", Loading);
        Engine.RegisterScene(1, "Loading", Loading);
        Engine.RegisterScene(2, "Lobby", Lobby);
        Engine.RegisterScene(GameScene, UserAccountManager.GameSceneName, Game);
    }

    static void Loading()
    {
        var canvas = UI("LoadingCanvas").transform;
        var load = Node("sceneLoad").Add<sceneLoad>();
        load.numtext = Label("progress", canvas, "0%");
        var bar = Picture("bar", canvas);
        load.rect = (RectTransform)bar.transform;
    }

    static void Lobby()
    {
        var canvas = UI("LobbyCanvas").transform;
        var field = UI("nameField", canvas).Add<InputField>();
        var loading = Picture("loadingPanel", canvas).gameObject;
        Label("loadingText", loading.transform, "连接中...");
        var list = UI("roomList", canvas).transform;

        var net = Node("netManager").Add<netManager>();
        net.inputField = field;
        net.loadingUI = loading;
        Node("hostGame").Add<hostGame>();
        Node("joinGame").Add<joinGame>().With("roomListItemPrefab", Prefabs.RoomListItem).With("roomListParent", list);
        Node("UserAccountManager").Add<UserAccountManager>();
        Node("UserAccountLobby").Add<UserAccountLobby>().usernameText = Label("accountName", canvas);
        var stats = Node("PlayerStats").Add<PlayerStats>();
        stats.killCount = Label("killCount", canvas);
        stats.deathCount = Label("deathCount", canvas);
    }

    /// <summary>The spawn points stand side by side facing +z, where the pickup points stand in a row
    /// at eye height within reach; the door stands to the right, a wall further to the left.</summary>
    static void Game()
    {
        // Tagged MainCamera so Camera.main finds it; gameManager gets it as sceneCamera.
        var sceneCamera = Node("SceneCamera", null, 0, 10, -10).Tagged("MainCamera");
        sceneCamera.Add<Camera>();
        var miniMapCamera = Node("MiniMapCamera", Node("MiniMapRig").transform);
        miniMapCamera.Add<Camera>().orthographic = true;

        var ground = Node("Ground");
        // A slab 200 units square and 1 thick, centred half a unit down so its top face is the
        // floor at y = 0.
        ground.Box<BoxCollider>(new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        // The wall spans x from -4.5 to -3.5, y from 0 to 4 and z from -10 to 10.
        Node("Wall", null, -4, 0, 0).Box<BoxCollider>(new Vector3(0, 2, 0), new Vector3(1, 4, 20));
        var door = Node("Door", null, 1.2f, 0, 0);
        door.Add<OpenDoorBase>();
        // The panel is a child of the door, so OpenDoorBase turning the door's local Y angle
        // swings it too; its box is 0.1 thick, 2 tall and 1 deep, resting on the floor.
        Node("DoorPanel", door.transform).Tagged("door").Box<BoxCollider>(new Vector3(0, 1, 0), new Vector3(0.1f, 2, 1));

        var starts = new Transform[3];
        for (int i = 0; i < 3; i++) starts[i] = Node("Start" + i, null, -0.1f + 0.1f * i, 0, 0).transform;
        var pickups = new Transform[4];
        // Four pickup points at height 1.6, at z 0.6, 0.9, 1.2 and 1.5.
        for (int i = 0; i < 4; i++) pickups[i] = Node("Pickup" + i, null, 0, 1.6f, 0.6f + 0.3f * i).transform;

        var canvas = UI("GameCanvas").transform;
        UI("killFeed", canvas).Add<killFeed>().With("killFeedItem", Prefabs.KillFeedItem);
        var events = UI("events", canvas).transform;
        var overMatch = UI("overMatch", canvas).transform;
        var pause = UI("PauseMenu", canvas);
        var menu = pause.Add<PauseMenu>();
        // Tab i and panel i go to PauseMenu as btni and pani, and panel i takes title i - 1 of the
        // list: continue, settings, leave room.
        for (int i = 1; i <= 3; i++)
        {
            menu.With("btn" + i, Picture("tab" + i, pause.transform));
            var panel = UI("panel" + i, pause.transform);
            Label("title", panel.transform, new[] { "继续游戏", "设置", "离开房间" }[i - 1]);
            menu.With("pan" + i, panel);
        }

        var gm = Node("gameManager").Add<gameManager>();
        // A new MatchSettings with its defaults; Player's respawn waits its respawnTime.
        gm.matchSettings = new MatchSettings();
        gm.With("sceneCamera", sceneCamera).With("miniMapCamera", miniMapCamera).With("playerPrefab", Prefabs.Player)
            .With("eventCanva", Prefabs.EventLine);
        gm.startTransforms = starts;
        gm.weaponPickupTransform = pickups;
        gm.ground = ground;
        gm.pauseMenu = pause;
        gm.over_match = Prefabs.OverMatch;
        gm.over_match_trans = overMatch;
        gm.eventOption = events;

        Node("weaponLibrary").Add<weaponLibrary>().weapons = new[]
        {
            new weaponLibrary.weaponLink { typename = weaponLibrary.weaponname.hDragon, obj = Prefabs.HDragon },
            new weaponLibrary.weaponLink { typename = weaponLibrary.weaponname.base_gun, obj = Prefabs.BaseGun },
        };
        Node("Spinner", null, 3, 1, 3).Add<thisRotation>();
        Node("groundSound").Add<groundSound>().With("sounds", new[]
        {
            new groundSound.soundLink { type = groundSound.soundname.GRASS, clip = new AudioClip("grass_step") },
            new groundSound.soundLink { type = groundSound.soundname.JUMP_GRASS, clip = new AudioClip("grass_jump") },
        });
    }
}
