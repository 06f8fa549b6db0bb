using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Editor;
using static weaponLibrary;

/// <summary>
/// The project's prefabs, as the editor would have saved them into Resources: the components and
/// children the scripts look up, with the names, tags, layers and values they expect. All art and
/// sound are blank placeholders.
/// </summary>
static class Prefabs
{
    public const int Default = 0, UILayer = 5, LocalPlayer = 9, RemotePlayer = 10, PlayerBigCollider = 12;

    public static GameObject Player, KillFeedItem, EventLine, OverMatch, RoomListItem, HDragon, BaseGun;

    static readonly Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();
    static Sprite Art(string name) => art.TryGetValue(name, out var s) ? s : art[name] = new Sprite(name);

    public static void Build()
    {
        art.Clear();
        var hitEffect = Effect("hitEffect");
        var boomEffect = Effect("boomEffect");
        var smokeEffect = Effect("smokeEffect");

        var hdragonPickup = WeaponPickup("hdragon_pickup", weaponname.hDragon, otherthingsName.Buqiang_gun);
        var qiangPickup = WeaponPickup("qiang_pickup", weaponname.base_gun, otherthingsName.Sniper_gun);
        var box45 = Loot("bulletBox_base45", "Pickupbullet", "bullet_45", otherthingsName.Bullet, 30, ".45子弹", "HDragon 的弹药");
        var box9 = Loot("bulletBox_base9", "Pickupbullet", "bullet_9", otherthingsName.Bullet, 10, "9mm子弹", "狙击枪的弹药");
        var shoulei = Loot("shoulei", "Pickupboom", "shoulei_use", otherthingsName.Grenade, 1, "手雷", "延时爆炸，四层伤害");
        var smoke = Loot("smoke", "Pickupboom", "smoke_use", otherthingsName.Smoke, 1, "烟雾弹", "放出烟雾，不造成伤害");

        Attachment("chuizhiwoba", "垂直握把", 2, 0, weaponname.EMPTY, otherthingsName.Buqiang_gun, 0, 0.8f, 0.6f, 0.9f, 0.8f);
        Attachment("xiaoyanqi", "消焰器", 1, 1, weaponname.EMPTY, otherthingsName.Buqiang_gun, 0, 1f, 1f, 1f, 1f);
        Attachment("xiaoyinqi", "消音器", 1, 2, weaponname.base_gun, otherthingsName.Sniper_gun, 0, 1f, 1f, 1f, 1f);
        Attachment("qiangtuo", "枪托", 3, 0, weaponname.EMPTY, otherthingsName.Sniper_gun, 0, 0.7f, 0.8f, 0.8f, 0.9f);
        Attachment("4beijing", "4倍镜", 4, 0, weaponname.EMPTY, otherthingsName.Beijing, 4, 1f, 1f, 1f, 1f);
        Attachment("8beijing", "8倍镜", 4, 0, weaponname.EMPTY, otherthingsName.Beijing, 8, 1f, 1f, 1f, 1f);
        ScopeModel("4beijing_use", 4);
        ScopeModel("8beijing_use", 8);

        HDragon = Gun("hDragon", "HDragon", hdragonPickup, "bullet_45", damage: 10, maxBullets: 30, fairRate: 10, reloadTime: 2,
            maxMirror: 4, qian: true, zhong: true, hou: true, verJitter: 2f, houJitter: 1f, versionJitter: 0.01f, replySpeed: 0.3f);
        BaseGun = Gun("base_gun", "Base", qiangPickup, "bullet_9", damage: 40, maxBullets: 5, fairRate: 1, reloadTime: 3,
            maxMirror: 8, qian: true, zhong: false, hou: true, verJitter: 6f, houJitter: 2f, versionJitter: 0.004f, replySpeed: 1f);
        Bullet("bullet_45", box45, hitEffect, demage: 10);
        Bullet("bullet_9", box9, hitEffect, demage: 30);
        Grenade("shoulei_use", shoulei, boomEffect, delay: 3f);
        Grenade("smoke_use", smoke, smokeEffect, delay: 2f);

        KillFeedItem = Prefab("killFeedItem", go => go.Add<killFeedItem>()
            .With("text_1", Label("killer", go.transform)).With("text_2", Label("verb", go.transform))
            .With("text_3", Label("victim", go.transform)), ui: true);
        EventLine = Prefab("eventCanva", go => go.Add<eventSet>().With("text", Label("text", go.transform)), ui: true);
        OverMatch = Prefab("over_match", go => { }, ui: true);
        RoomListItem = Prefab("roomListItem", go => go.Add<roomListItem>().With("roomNameText", Label("name", go.transform)), ui: true);
        Player = PlayerPrefab(Hud());
    }

    static GameObject Effect(string name) => Prefab(name, go => go.Add<ParticleSystem>());

    // The highlight shown while the pickup is looked at.
    static void Glow(GameObject go)
    {
        var glow = Node("faguang", go.transform);
        glow.SetActive(false);
        go.Add<PickUpObj>().With("faguang", glow);
    }

    static GameObject WeaponPickup(string name, weaponname weapon, otherthingsName kind) => Prefab(name, go =>
    {
        go.Tagged("Pickupweapon").Box<BoxCollider>(Vector3.zero, Vector3.one * 0.3f, trigger: true);
        go.Add<PhotonView>();
        Glow(go);
        var p = go.GetComponent<PickUpObj>();
        p.weaponname = weapon;
        p.thingsName = kind;
    });

    static GameObject Loot(string name, string tag, string objname, otherthingsName kind, int num, string nickName, string info,
        System.Action<GameObject> more = null) => Prefab(name, go =>
    {
        go.Tagged(tag).Box<BoxCollider>(Vector3.zero, Vector3.one * 0.3f, trigger: true);
        go.Add<PhotonView>();
        Glow(go);
        var p = go.GetComponent<PickUpObj>();
        p.objname = objname;
        p.thingsName = kind;
        var s = go.Add<SceneObjectPlay>();
        s.type = kind;
        s.num = num;
        s.NickName = nickName;
        s.information = info;
        s.color = new Color(0.2f, 0.6f, 1f);
        more?.Invoke(go);
    });

    // An attachment is its own pickup: the backpack key, the UI sprite and the prefab share its name.
    static void Attachment(string name, string nickName, int position, int kouType, weaponname only, otherthingsName type,
        int mirror, float reply, float ver, float hou, float version)
    {
        Loot(name, "Pickuppeijian", name, type, 1, nickName, nickName, go =>
        {
            go.GetComponent<SceneObjectPlay>().mirrortype = mirror;
            var a = go.Add<Accessories_Base>();
            a.position = position;
            a.kou_type = kouType;
            a.onlyWeapon = only;
            a.typeName = type;
            a.mirrorType = mirror;
            a.selfName = name;
            a._ReplySpeed = reply;
            a._VerJitter = ver;
            a._HouJitter = hou;
            a._VersionJitter = version;
        });
    }

    static void ScopeModel(string name, int mirror) => Prefab(name, go => go.Add<MirrorTYPE>().mirrorType = mirror);

    static GameObject Gun(string name, string gunName, GameObject pickup, string bullet, int damage, int maxBullets, float fairRate,
        float reloadTime, int maxMirror, bool qian, bool zhong, bool hou, float verJitter, float houJitter, float versionJitter,
        float replySpeed) => Prefab(name, go =>
    {
        var fire = Node("FirePos", go.transform, 0, 0.05f, 0.5f);
        go.Add<AudioSource>();
        var g = go.Add<WeaponGraphics>();
        g.gunname = gunName;
        g.damage = damage;
        g.maxBullets = maxBullets;
        g.fairRate = fairRate;
        g.reloadTime = reloadTime;
        g.muzzleFlash = fire.Add<ParticleSystem>();
        g.pickUpObj = pickup;
        g.bulletName = bullet;
        g.AllowedMaxMirror = maxMirror;
        g.AimPoint = Node("AimPoint", go.transform, 0, 0.12f, 0.05f).transform;
        g.MirrorPoint = Node("MirrorPoint", go.transform, 0, 0.1f, 0.1f).transform;
        g.NoMirrorAimPoint = Node("NoMirrorAimPoint", go.transform, 0, 0.1f, 0).transform;
        g.CanUseQian = qian;
        g.CanUseZhong = zhong;
        g.CanUseHou = hou;
        g.openMirrorSpeed = 0.2f;
        g.VerJitter = verJitter;
        g.HouJitter = houJitter;
        g.VersionJitter = versionJitter;
        g.ReplySpeed = replySpeed;
        g.level1ShootClip = new AudioClip(name + "_shot");
        g.noBulletClip = new AudioClip(name + "_empty");
    });

    // Fast and small enough that no physics step carries one through a player.
    static void Bullet(string name, GameObject box, GameObject hitEffect, int demage) => Prefab(name, go =>
    {
        go.Tagged("bullet").Add<Rigidbody>();
        go.Box<SphereCollider>(Vector3.zero, Vector3.one * 0.1f);
        go.Add<PhotonView>();
        var b = go.Add<bullet_base>();
        b.speed = 25f;
        b.demage_base = demage;
        b.sourseOBJ = box;
        b.Effect = hitEffect;
    });

    static void Grenade(string name, GameObject pickup, GameObject effect, float delay) => Prefab(name, go =>
    {
        var rb = go.Tagged("boom").Add<Rigidbody>();
        rb.mass = 30f;
        rb.isKinematic = true;
        rb.useGravity = false;
        go.Box<CapsuleCollider>(Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f)).enabled = false;
        go.Add<PhotonView>();
        var g = go.Add<grenade_base>();
        g.Force = 150f;
        g.delay = delay;
        g.range = 4f;
        g.damage_base = 20;
        g.sourceOBJ = pickup;
        g.BoomEffect = effect;
    });

    static GameObject Slot(string name, Transform parent) => Picture(name, parent).gameObject;

    static Text Count(GameObject parent, string name) => Label(name, parent.transform);

    /// <summary>The HUD, "playerUI": everything PlayerUI, PackToLook, scoreBoard and grenadeBoomDelay look up.</summary>
    static GameObject Hud()
    {
        var weaponIcon = Prefab("gun_Image", go =>
        {
            var img = go.Add<Image>();
            go.Add<CanvasGroup>();
            go.Add<gun_UI_Control>().With("img", img);
        }, ui: true);
        var cell = Prefab("grid", go =>
        {
            var card = UI("bg", go.transform);
            card.Add<Image>();
            card.Add<CanvasGroup>();
            card.Add<thing_UI_control>().With("img", Picture("icon", card.transform)).With("text_name", Label("name", card.transform))
                .With("text_inf", Label("info", card.transform)).With("text_num", Label("num", card.transform));
        }, ui: true);
        var partIcon = Prefab("peijian", go =>
        {
            var img = go.Add<Image>();
            go.Add<CanvasGroup>();
            go.Add<peijian_UI_Control>().With("img", img);
        }, ui: true);
        var row = Prefab("PlayerScoreboardItem", go => go.Add<PlayerScoreboardItem>().With("usernameText", Label("name", go.transform))
            .With("killText", Label("kills", go.transform)).With("deathText", Label("deaths", go.transform)), ui: true);

        return Prefab("playerUI", go =>
        {
            var t = go.transform;
            var cross = Picture("shootCross", t, Art("crosshair")).gameObject;
            var fuel = (RectTransform)Picture("fuelFill", Picture("fuel", t).transform).transform;
            var blood = (RectTransform)Picture("healthFill", Picture("health", t).transform).transform;
            var ammo = Label("ammo", t, "0");

            var board = UI("scoreBoard", t);
            board.Add<scoreBoard>().With("playerScoreboardItem", row).With("playerScoreboardList", UI("list", board.transform).transform);
            board.SetActive(false);

            var boom = UI("boomTime", t);
            var delay = boom.Add<grenadeBoomDelay>();
            delay.bg1 = Picture("bg1", boom.transform);
            delay.bg2 = Picture("bg2", boom.transform);
            delay.bg3 = Picture("bg3", boom.transform);
            delay.num = Label("num", boom.transform);
            delay.bluecolor = new Color(0.3f, 0.5f, 1f);
            boom.SetActive(false);

            var grenade = UI("grenade", t);
            Picture("icon", grenade.transform);
            Count(grenade, "count");
            var medicine = UI("medicine", t);
            Picture("icon", medicine.transform);
            Count(medicine, "count");

            var pack = UI("pack", t);
            var weapons = UI("weapons", pack.transform);
            var gun1 = UI("gun1", weapons.transform);
            var gun2 = UI("gun2", weapons.transform);
            var things = UI("things", pack.transform);
            pack.Add<PackToLook>()
                .With("weapon_1_transform", Slot("qiang1", weapons.transform).transform)
                .With("weapon_2_transform", Slot("qiang2", weapons.transform).transform)
                .With("weapon_ui_item", weaponIcon)
                .With("thing_ui_Item", cell).With("accessories_ui_item", partIcon)
                .With("parent", Slot("things_bg", things.transform).transform)
                .With("gun1_qian", Slot("kou1", gun1.transform)).With("gun1_zhong", Slot("woba1", gun1.transform))
                .With("gun1_hou", Slot("tuo1", gun1.transform)).With("gun1_jing", Slot("jing1", gun1.transform))
                .With("gun2_qian", Slot("kou2", gun2.transform)).With("gun2_zhong", Slot("woba2", gun2.transform))
                .With("gun2_hou", Slot("tuo2", gun2.transform)).With("gun2_jing", Slot("jing2", gun2.transform));

            var ui = go.Add<PlayerUI>().With("shootCross", cross).With("thrusterFuelFill", fuel).With("BloodFuelFill", blood)
                .With("Ammunitioncount_text", ammo).With("scoreBoard", board).With("grenade", grenade).With("medicine", medicine)
                .With("panel_pack", (RectTransform)pack.transform);
            ui.boomTime = boom;
            ui.weapons = new[]
            {
                new PlayerUI.weaponUItextureLink { typename = weaponname.hDragon, img = Art("hDragon_icon") },
                new PlayerUI.weaponUItextureLink { typename = weaponname.base_gun, img = Art("base_gun_icon") },
            };
            var things_ = new List<PlayerUI.thingsUItextureLink>();
            foreach (var name in new[] { "bullet_45", "bullet_9", "shoulei_use", "smoke_use", "chuizhiwoba", "xiaoyanqi", "xiaoyinqi", "qiangtuo", "4beijing", "8beijing" })
                things_.Add(new PlayerUI.thingsUItextureLink { tname = name, img = Art(name + "_icon") });
            ui.Things = things_.ToArray();
        }, ui: true);
    }

    static RuntimeAnimatorController ModelController()
    {
        var c = new RuntimeAnimatorController { name = "playerModel" };
        c.defaultStates[0] = "notGun";
        c.defaultStates[1] = "idle";
        c.transitions.Add(new RuntimeAnimatorController.Transition { layer = 0, from = "notGun", to = "hasGun", trigger = "hasGun" });
        c.transitions.Add(new RuntimeAnimatorController.Transition { layer = 0, from = "hasGun", to = "notGun", trigger = "notGun" });
        c.transitions.Add(new RuntimeAnimatorController.Transition { layer = 1, from = "idle", to = "dun_zhunbei", trigger = "tothrow" });
        c.transitions.Add(new RuntimeAnimatorController.Transition { layer = 1, from = "dun_zhunbei", to = "dun_renghou", boolName = "reng" });
        c.transitions.Add(new RuntimeAnimatorController.Transition { layer = 1, from = "dun_renghou", to = "idle", boolName = "reng", boolValue = false });
        return c;
    }

    /// <summary>The player: its body collider on the root (layer RemotePlayer), the model with its parts,
    /// holders and eyes, the camera rig, the feet trigger, the backpack and the nameplate.</summary>
    static GameObject PlayerPrefab(GameObject hud) => Prefab("Player", go =>
    {
        go.layer = RemotePlayer;
        go.tag = "Player";
        var t = go.transform;
        go.Add<Rigidbody>();
        go.Box<CapsuleCollider>(new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
        go.Add<PhotonView>();
        var player = go.Add<Player>();
        var setup = go.Add<playerSetup>();
        var motor = go.Add<playerMoter>();
        var controller = go.Add<playerController>();
        var weapons = go.Add<WeaponManager>();
        var shoot = go.Add<playerShoot>();
        var pick = go.Add<PickUpControl>();
        var anim = go.Add<animatorControl>();

        var model = Node("Model", Node("Graphics", t).transform);
        model.Add<Animator>().runtimeAnimatorController = ModelController();
        var body = Node("Body", model.transform);
        var head = Node("Head", model.transform, 0, 1.6f, 0);
        body.layer = head.layer = LocalPlayer;
        var options = model.Add<optionsReturn>();
        // playerShoot keeps the holder at its parent's origin unless it aims, so the hand places it.
        options.weaponHolder = Node("WeaponHolder", Node("Hand", model.transform, 0.25f, 1.35f, 0.35f).transform).transform;
        options.backOne = Node("BackOne", model.transform, 0.15f, 1.3f, -0.25f).transform;
        options.backTwo = Node("BackTwo", model.transform, -0.15f, 1.3f, -0.25f).transform;
        options.cameraEyes = Node("Eyes", model.transform, 0, 1.6f, 0.1f).transform;

        var pivot = Node("CameraPivot", t, 0, 1.6f, 0);
        var boom = Node("CameraBoom", pivot.transform);
        var camAnim = boom.Add<Animator>();
        var camObj = Node("Camera", Node("CameraPitch", boom.transform).transform).Tagged("MainCamera");
        var cam = camObj.Add<Camera>();
        var weaponCam = Node("WeaponCamera", camObj.transform).Add<Camera>();

        var feet = Node("GroundCheck", t);
        feet.layer = PlayerBigCollider;
        feet.Box<BoxCollider>(new Vector3(0, 0.05f, 0), new Vector3(0.4f, 0.2f, 0.4f), trigger: true);
        Node("backPack", t).Add<backPack>();

        var plate = UI("NamePlate", t);
        plate.transform.localPosition = new Vector3(0, 2.1f, 0);
        var bar = UI("healthBar", plate.transform);
        plate.Add<playerNamePlate>().With("usernameText", Label("username", plate.transform))
            .With("healthBarFill", (RectTransform)Picture("fill", bar.transform).transform).With("player", player);

        player.With("disableOnDeath", new Behaviour[] { controller, motor, shoot, pick, weapons, anim, cam, weaponCam });
        setup.With("componentToDisable", new Behaviour[] { controller, motor, pick, shoot, anim, cam, weaponCam })
            .With("playerGraphicsToDontlook", new[] { body, head }).With("playerUIprefab", hud);
        motor.cam = cam;
        controller.With("CamAnim", camAnim).With("beijing_1", 80).With("beijing_2", 60).With("beijing_4", 40).With("beijing_8", 20);
        shoot.With("cam", cam).With("weaponcam", weaponCam).With("mask", (LayerMask)(-1));
        pick.With("cam", cam).With("mask", (LayerMask)(1 << Default));
    });
}
