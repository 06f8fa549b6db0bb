/*
 * Drives pickups, the door, weapon switching, grenades and firing through key presses, then reads
 * the weapon holders, the pack and the live objects. Names lists a holder's children so a hand or
 * back slot can be compared as text. Bullets reads the magazine of the weapon in use, and Live
 * counts scene objects that carry a component, such as pickups and bullets in flight. Timings rest
 * on frame counts: a switch is done within 45 frames, a gun reload ends between 119 and 121, and a
 * bullet that hits nothing lasts three seconds.
 */
using System.Linq;
using MilkShake;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// An empty holder gives an empty string, and the names follow child order.
    /// </summary>
    static string Names(Transform holder) => string.Join(",", holder.Cast<Transform>().Select(c => c.name));
    /// <summary>
    /// This reads whichever weapon is in use at the moment, so it follows each switch.
    /// </summary>
    static int Bullets => Weapons.GetCurrentWeapon().bullets;
    static int Live<T>() where T : Component => Engine.Objects.Count(o => o.GetComponent<T>() != null);

    [Fact]
    public void FPicksUpTheRowOneByOne()
    {
        StartMatch();
        // The first pickup in scene order is the one F takes, and it is also the one glowing at
        // the start in the next test.
        var first = Engine.Objects.First(o => o.GetComponent<PickUpObj>() != null);
        Run("press F");
        // This client is the master, so the pickup is gone at the end of the frame.
        Assert.True(first == null);
        Run("frames 1");
        // The picked-up gun goes straight into the hand.
        Assert.Equal("hDragon(Clone)", Names(Weapons.weaponHolder));

        PickUpAll();
        // The second gun goes on the back, in slot 1.
        Assert.Equal("base_gun(Clone)", Names(Weapons.backHolder[1]));
        var pack = Weapons.pack;
        Assert.Equal((weaponLibrary.weaponname.hDragon, weaponLibrary.weaponname.base_gun), (pack.weapon_1, pack.weapon_2));
        // Ammo and grenades are counted in the pack's dictionary under these names.
        Assert.Equal(60, pack.objDictionary["bullet_45"]);
        Assert.Equal(20, pack.objDictionary["bullet_9"]);
        Assert.Equal(4, pack.objDictionary["shoulei_use"]);
        Assert.Equal(2, pack.objDictionary["smoke_use"]);
        Assert.Equal(1, pack.objDictionary["chuizhiwoba"]);
        // No pickup is left in the scene.
        Assert.Equal(0, Live<PickUpObj>());
        NoErrors();
    }

    [Fact]
    public void APickupLookedAtGlowsUntilTheViewLeavesIt()
    {
        StartMatch();
        var glow = Engine.Objects.First(o => o.GetComponent<PickUpObj>() != null).transform.GetChild(0).gameObject;
        Run("frames 1");
        Assert.True(glow.activeSelf);
        // Twelve frames of turning move the view off the pickup, and its glow goes out.
        Run("axis Mouse X 1", "frames 12", "axis Mouse X 0", "frames 2");
        Assert.False(glow.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AimingDuringASwitchCancelsIt()
    {
        StartMatch();
        // Alpha2 starts a switch to the second gun, and aiming 10 frames in cancels it, so hDragon
        // stays in hand and the switch flag is clear.
        Run("press F", "frames 2", "press F", "frames 2", "press Alpha2", "frames 10", "press Mouse1", "frames 60");
        Assert.Equal("hDragon(Clone)", Names(Weapons.weaponHolder));
        Assert.False(Weapons.isSwitching);
        NoErrors();
    }

    [Fact]
    public void FOnTheDoorOpensItAndAgainShutsIt()
    {
        StartMatch();
        var door = Find<OpenDoorBase>("Door");
        // F with the door out of view does nothing. After a 90-degree turn, F opens the door to
        // 90, and a second F swings it back to 0.
        Run("press F", "frames 30");
        Assert.False(door.isOpened);
        Run("axis Mouse X 1", "frames 36", "axis Mouse X 0", "frames 2", "press F", "frames 60");
        Assert.True(door.isOpened);
        Assert.Equal(90f, door.transform.localEulerAngles.y, 1);
        Run("press F", "frames 60");
        Assert.False(door.isOpened);
        Assert.Equal(0f, door.transform.localEulerAngles.y, 1);
        NoErrors();
    }

    [Fact]
    public void NumberKeysSwitchQHolstersAndGDropsTheGun()
    {
        StartMatch();
        // Forty frames after Alpha2 the hand still holds hDragon. Five more finish the swap,
        // moving hDragon to back slot 0 and setting the choice to 2.
        Run("press F", "frames 2", "press F", "frames 2", "press Alpha2", "frames 40");
        Assert.Equal("hDragon(Clone)", Names(Weapons.weaponHolder));
        Run("frames 5");
        Assert.Equal(("base_gun(Clone)", "hDragon(Clone)", 2), (Names(Weapons.weaponHolder), Names(Weapons.backHolder[0]), Weapons.NumPlayerChoose));
        Run("press Alpha1", "frames 45");
        // Alpha1 brings hDragon back to the hand, and base_gun returns to back slot 1.
        Assert.Equal(("hDragon(Clone)", "base_gun(Clone)"), (Names(Weapons.weaponHolder), Names(Weapons.backHolder[1])));
        Run("press Q", "frames 45");
        // Q holsters the gun: the hand empties and hasGun clears.
        Assert.Equal("", Names(Weapons.weaponHolder));
        Assert.False(Weapons.hasGun);
        // G drops the gun in hand: pack slot 1 becomes EMPTY, and an hdragon pickup appears at the
        // hand holder's position.
        Run("press Alpha1", "frames 45", "press G", "frames 2");
        Assert.Equal("", Names(Weapons.weaponHolder));
        Assert.Equal(weaponLibrary.weaponname.EMPTY, Weapons.pack.weapon_1);
        var dropped = Engine.Objects.Single(o => o.name == "hdragon_pickup(Clone)");
        Assert.Equal(Weapons.weaponHolder.position, dropped.transform.position);
        NoErrors();
    }

    [Fact]
    public void ThreeTakesAGrenadeAndTheWheelCyclesThem()
    {
        StartMatch();
        PickUpAll();
        Run("press Alpha3", "frames 45");
        // Alpha3 puts a grenade in the hand, sets the choice to 3 without counting as a gun, and
        // moves hDragon to back slot 0, while the grenade label shows the 4 held.
        Assert.Equal(("shoulei_use(Clone)", 3, false), (Names(Weapons.weaponHolder), Weapons.NumPlayerChoose, Weapons.hasGun));
        Assert.Equal("hDragon(Clone)", Names(Weapons.backHolder[0]));
        Assert.Equal("4", Find("grenade").transform.GetChild(1).GetComponent<Text>().text);
        // Scrolling down switches to the smoke grenade and its count of 2, and scrolling up goes
        // back.
        Run("axis Mouse ScrollWheel -1", "frames 1", "axis Mouse ScrollWheel 0", "frames 1");
        Assert.Equal("smoke_use(Clone)", Names(Weapons.weaponHolder));
        Assert.Equal("2", Find("grenade").transform.GetChild(1).GetComponent<Text>().text);
        Run("axis Mouse ScrollWheel 1", "frames 1", "axis Mouse ScrollWheel 0", "frames 1");
        Assert.Equal("shoulei_use(Clone)", Names(Weapons.weaponHolder));
        // Q empties the hand within 10 frames, and Alpha3 brings the grenade back within 2.
        Run("press Q", "frames 10");
        Assert.Equal("", Names(Weapons.weaponHolder));
        Run("press Alpha3", "frames 2");
        Assert.Equal("shoulei_use(Clone)", Names(Weapons.weaponHolder));
        NoErrors();
    }

    [Fact]
    public void AThirdGunReplacesTheGunInItsSlot()
    {
        StartMatch();
        PickUpAll();
        // With a grenade in hand, the new gun takes the first slot on the back.
        Run("press Alpha3", "frames 45");
        // The replaced hDragon ends up on the ground as the one hdragon pickup.
        PickUpPutDown("qiang_pickup");
        Assert.Equal(("base_gun(Clone)", weaponLibrary.weaponname.base_gun), (Names(Weapons.backHolder[0]), Weapons.pack.weapon_1));
        Assert.Single(Engine.Objects, o => o.name == "hdragon_pickup(Clone)");
        // With the gun put away, the new gun goes to the hand and the put-away one to the ground.
        Run("press Alpha1", "frames 45", "press Q", "frames 45");
        // The hdragon pickup takes base_gun's place, and base_gun shows up as the one qiang
        // pickup.
        PickUpPutDown("hdragon_pickup");
        Assert.Equal(("hDragon(Clone)", ""), (Names(Weapons.weaponHolder), Names(Weapons.backHolder[0])));
        Assert.Single(Engine.Objects, o => o.name == "qiang_pickup(Clone)");
        NoErrors();
    }

    [Fact]
    public void TheBuqiangFiresWhileHeldAndEachShotCountsAndShows()
    {
        StartMatch();
        PickUpAll();
        // After 119 frames of reloading the magazine is still empty. Two frames later it holds 30,
        // and bullet_45 in the pack has gone from 60 to 30.
        Run("press Reload", "frames 119");
        Assert.Equal(0, Bullets);
        Run("frames 2");
        Assert.Equal((30, 30), (Bullets, Weapons.pack.objDictionary["bullet_45"]));

        var graphics = Weapons.GetCurrentGraphics();
        // Holding fire for 30 frames spends 5 shots, and the shots bring the muzzle flash, the
        // hDragon_shot sound, a camera shake, five bullet objects and an ammo text of 25.
        Run("hold Fire1", "frames 30");
        Assert.Equal(25, Bullets);
        Assert.True(graphics.muzzleFlash.isPlaying);
        Assert.Equal("hDragon_shot", graphics.GetComponent<AudioSource>().LastPlayed.name);
        Assert.NotEmpty(Shaker.Active);
        Assert.Equal(5, Live<bullet_base>());
        Assert.Equal("25", Find<Text>("ammo").text);
        Run("release Fire1", "frames 30");
        // Releasing the button stops the fire, and the count stays at 25.
        Assert.Equal(25, Bullets);
        // A release behind the opened backpack stops the fire too.
        Run("hold Fire1", "frames 10", "press Tab", "release Fire1", "frames 1");
        // The count read one frame after the backpack opens must not change over the next 60
        // frames.
        int left = Bullets;
        Run("frames 60");
        Assert.Equal(left, Bullets);
        NoErrors();
    }

    [Fact]
    public void TheSniperFiresOncePerPress()
    {
        StartMatch();
        PickUpAll();
        Run("press Alpha2", "frames 45", "press Reload", "frames 200");
        Assert.Equal(5, Bullets);
        // Holding fire for 60 frames spends one shot and a fresh press spends one more, so the
        // magazine goes from 5 to 3.
        Run("hold Fire1", "frames 60", "release Fire1", "frames 1", "press Fire1", "frames 1");
        Assert.Equal(3, Bullets);
        NoErrors();
    }

    [Fact]
    public void AnEmptyMagazineReloadsByItselfAndNoAmmoShowsAnEvent()
    {
        StartMatch();
        // Firing with an empty gun and no ammo in the pack posts the event line.
        Run("press F", "frames 2", "press Fire1", "frames 2");
        var line = Find("eventCanva(Clone)").GetComponentInChildren<Text>();
        Assert.Equal("没有弹药", line.text);
        Run("frames 60");
        // The line fades to about half alpha 60 frames on, and it is removed about 122 frames
        // after it appeared.
        Assert.InRange(line.color.a, 0.4f, 0.6f);
        Run("frames 62");
        Assert.True(line == null);

        PickUpAll();
        // With ammo in the pack, firing an empty magazine starts a reload by itself, which fills
        // the magazine to 30 within 125 frames.
        Run("press Fire1", "frames 1");
        Assert.True(Weapons.isReloading);
        Run("frames 125");
        Assert.Equal(30, Bullets);
        NoErrors();
    }

    [Fact]
    public void ABulletHurtsARemotePlayerByTheGunsAndItsOwnDamage()
    {
        StartMatch();
        PickUpAll();
        Run("press Reload", "frames 125", "remote Bob", "frames 5");
        var bob = gameManager.GetPlayer("Player 2001");
        Run("press Fire1", "frames 20");
        // One hit leaves Bob at 0.8, removes the bullet and spawns one hit effect.
        Assert.Equal(0.8f, bob.GetHealthPct(), 3);
        Assert.Equal(0, Live<bullet_base>());
        Assert.Single(Engine.Objects, o => o.name == "hitEffect(Clone)");
        NoErrors();
    }

    [Fact]
    public void ABulletLeavesAnImpactOnAWallAndOneThatHitsNothingIsGoneAfterThreeSeconds()
    {
        StartMatch();
        PickUpAll();
        Run("press Reload", "frames 125", "press Fire1", "frames 1");
        // Fired straight ahead, the bullet hits nothing: it is still alive after 171 frames, gone
        // by 181, and it leaves no impact.
        Assert.Equal(1, Live<bullet_base>());
        Run("frames 170");
        Assert.Equal(1, Live<bullet_base>());
        Run("frames 10");
        Assert.Equal(0, Live<bullet_base>());
        Assert.Equal(0, Engine.Objects.Count(o => o.name == "hitEffect(Clone)"));

        // Turning 90 degrees the other way faces a wall, where the impact lands near x -3.5 and is
        // removed within 300 frames.
        Run("axis Mouse X -1", "frames 36", "axis Mouse X 0", "frames 2", "press Fire1", "frames 20");
        var impact = Engine.Objects.Single(o => o.name == "hitEffect(Clone)").transform;
        Assert.Equal(-3.5f, impact.position.x, 1);
        Run("frames 300");
        Assert.True(impact == null);
        NoErrors();
    }
}
