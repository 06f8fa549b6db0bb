/*
 * Drives a whole match through the host's typed commands and checks what the backpack screen does
 * with drags. OpenPack starts a match, presses F on every pickup in the row, adds any extra items,
 * and opens the pack with Tab. Each test then drags weapon icons, item cards and attachment icons
 * onto slots, cells, things_bg or playerUI. The static helpers read the outcome from the scene and
 * from the WeaponManager's pack: stacks as name:count, guns on the back holders, fitted
 * attachments and pickups on the ground. Handles such as bg#3 count active objects of one name in
 * Engine.Objects order, so each one is computed just before the drag that uses it.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class BackpackTests : GameTest
{
    /// <summary>
    /// Active objects named bg in Engine.Objects order, the same order Handle counts, so the nth
    /// card here is bg#n to the host.
    /// </summary>
    static List<thing_UI_control> Cards => Engine.Objects.Where(o => o.name == "bg" && o.activeInHierarchy)
        .Select(o => o.GetComponent<thing_UI_control>()).ToList();
    /// <summary>
    /// One entry per card, not per item kind: two cards of 30 bullet_45 read "bullet_45:30
    /// bullet_45:30".
    /// </summary>
    static string Stacks => string.Join(" ", Cards.Select(c => c.objname + ":" + c.text_num.text));
    static Dictionary<string, int> Pack => Weapons.pack.objDictionary;
    static WeaponGraphics Gun1 => Weapons.GetCurrentGraphics();
    /// <summary>
    /// The gun under the second back holder; GetChild throws when that holder is empty.
    /// </summary>
    static WeaponGraphics Gun2 => Weapons.backHolder[1].GetChild(0).GetComponent<WeaponGraphics>();
    /// <summary>
    /// Active pickups as name:num with (Clone) removed; num is blank when the object has no
    /// SceneObjectPlay, as in "qiang_pickup:".
    /// </summary>
    static string[] Ground => Engine.Objects.Where(o => o.GetComponent<PickUpObj>() != null && o.activeInHierarchy)
        .Select(o => o.name.Replace("(Clone)", "") + ":" + o.GetComponent<SceneObjectPlay>()?.num).ToArray();

    /// <summary>The host's name of the n-th card holding this item.</summary>
    static string Card(string item, int nth = 1) =>
        "bg#" + (Cards.Select((c, i) => (c, i)).Where(x => x.c.objname == item).Skip(nth - 1).First().i + 1);

    /// <summary>
    /// Searches Engine.Objects, which also holds inactive objects, so a hidden slot is found and
    /// reported as not shown; Single throws unless exactly one object has the name.
    /// </summary>
    static bool Shown(string slot) => Engine.Objects.Single(o => o.name == slot).activeSelf;
    /// <summary>
    /// Empty text when the slot has no child; otherwise the objname of its first child.
    /// </summary>
    static string Fitted(string slot) => Find(slot).transform.childCount == 0 ? "" : Find(slot).transform.GetChild(0).GetComponent<peijian_UI_Control>().objname;

    /// <summary>Everything picked up, and more attachments put down ahead and picked up too.</summary>
    void OpenPack(params string[] more)
    {
        StartMatch();
        PickUpAll();
        foreach (var item in more) PickUpPutDown(item);
        // Tab opens the pack, and the 40 frames pass before any test reads it.
        Run("press Tab", "frames 40");
    }

    [Fact]
    public void TheScreenShowsGunsTheirSlotsAndItemsInStacks()
    {
        OpenPack("4beijing");
        Assert.Equal("shoulei_use:3 shoulei_use:1 smoke_use:2 bullet_45:30 bullet_45:30 chuizhiwoba:1 bullet_9:10 bullet_9:10 4beijing:1", Stacks);
        Assert.Equal(("hdragon_pickup", "qiang_pickup"), (Find("qiang1").GetComponentInChildren<gun_UI_Control>().soursename, Find("qiang2").GetComponentInChildren<gun_UI_Control>().soursename));
        Assert.True(Shown("kou1") && Shown("woba1") && Shown("tuo1") && Shown("jing1"));
        Assert.True(Shown("kou2") && !Shown("woba2") && Shown("tuo2") && Shown("jing2"));
        // Closes the pack, takes the second gun, reloads it and reopens the pack: the reload uses
        // 5 of the 20 bullet_9 rounds, so the stacks read 10 and 5.
        Run("press Tab", "frames 40", "press Alpha2", "frames 45", "press Reload", "frames 200", "press Tab", "frames 40");
        Assert.Contains("bullet_9:10 bullet_9:5", Stacks);
        NoErrors();
    }

    /// <summary>The icon in a weapon slot (the last one: a dropped icon stays beside the rebuilt one).</summary>
    static string Icon(string slot)
    {
        var t = Find(slot).transform;
        return Handle(t.GetChild(t.childCount - 1).gameObject);
    }

    [Fact]
    public void WeaponIconsSwapSlotsDropTheGunOrGoBack()
    {
        OpenPack();
        // The first gun's icon dropped on the second slot swaps the guns, and the chosen gun
        // number follows hDragon to 2.
        Run($"drag {Icon("qiang1")} qiang2", "frames 1");
        Assert.Equal((weaponLibrary.weaponname.base_gun, weaponLibrary.weaponname.hDragon), (Weapons.pack.weapon_1, Weapons.pack.weapon_2));
        Assert.Equal(2, Weapons.NumPlayerChoose);
        Assert.Equal("base_gun(Clone)", Weapons.backHolder[0].GetChild(0).name);
        // Dropped on the other icon, they swap back and the choice returns to 1.
        Run($"drag {Icon("qiang1")} {Icon("qiang2")}", "frames 1");
        Assert.Equal((weaponLibrary.weaponname.hDragon, weaponLibrary.weaponname.base_gun), (Weapons.pack.weapon_1, Weapons.pack.weapon_2));
        Assert.Equal(1, Weapons.NumPlayerChoose);
        // Held by reference so the icon's parent can be read after the drop on things_bg, which
        // must leave it in qiang1.
        var icon = Find(Icon("qiang1"));
        Run($"drag {Icon("qiang1")} things_bg", "frames 1");
        Assert.Equal("qiang1", icon.transform.parent.name);
        // A drop on playerUI throws the gun away: the slot becomes EMPTY, its back holder loses
        // the model and a qiang_pickup with no count lies on the ground.
        Run($"drag {Icon("qiang2")} playerUI", "frames 2");
        Assert.Equal(weaponLibrary.weaponname.EMPTY, Weapons.pack.weapon_2);
        Assert.Equal(0, Weapons.backHolder[1].childCount);
        Assert.Equal(new[] { "qiang_pickup:" }, Ground);
        NoErrors();
    }

    [Fact]
    public void ItemCardsSwapMoveOrAreThrownDown()
    {
        OpenPack();
        var grip = Find(Card("chuizhiwoba"));
        var cell = Find(Card("smoke_use")).transform.parent;
        // A card dropped on another card swaps cells, so the chuizhiwoba card ends in the
        // smoke_use card's old cell.
        Run($"drag {Card("chuizhiwoba")} {Card("smoke_use")}", "frames 1");
        Assert.Same(cell, grip.transform.parent);
        var empty = Find(Card("bullet_9")).transform.parent;
        Run($"drag {Card("bullet_45")} grid(Clone)#8", "frames 1");
        Assert.Equal(2, Find("grid(Clone)#8").transform.childCount);
        // Throwing one bullet_45 card away leaves 60 − 30 = 30 in the pack and a bulletBox_base45
        // of 30 on the ground.
        Run($"drag {Card("bullet_45")} playerUI", "frames 2");
        Assert.Equal(30, Pack["bullet_45"]);
        Assert.Equal(new[] { "bulletBox_base45:30" }, Ground);
        // kou1 does not take shoulei_use, so the count stays 3 + 1 = 4.
        Run($"drag {Card("shoulei_use")} kou1", "frames 1");
        Assert.Equal(4, Pack["shoulei_use"]);
        NoErrors();
    }

    [Fact]
    public void AttachmentsFitByTheirRulesAndGiveBackWhatTheyReplace()
    {
        OpenPack("xiaoyanqi", "xiaoyinqi", "qiangtuo", "8beijing");
        // A grip fits the rifle type; a stock made for snipers does not fit the HDragon.
        Run($"drag {Card("chuizhiwoba")} woba1", "frames 1");
        Assert.Equal("chuizhiwoba", Gun1.currentAccessoriesZhong.selfName);
        // Fitting takes the only chuizhiwoba out of the pack.
        Assert.Equal(0, Pack["chuizhiwoba"]);
        Run($"drag {Card("qiangtuo")} tuo1", "frames 1");
        // tuo1 refuses qiangtuo, so the first gun keeps no currentAccessoriesHou and the card is
        // still there for tuo2.
        Assert.Null(Gun1.currentAccessoriesHou);
        Run($"drag {Card("qiangtuo")} tuo2", "frames 1");
        Assert.Equal("qiangtuo", Gun2.currentAccessoriesHou.selfName);
        // The suppressor is made for the Base gun alone.
        Run($"drag {Card("xiaoyinqi")} kou1", "frames 1");
        // The refused xiaoyinqi leaves hasxiaoyanORxiaoyin at 0.
        Assert.Equal(0, Gun1.hasxiaoyanORxiaoyin);
        Run($"drag {Card("xiaoyanqi")} kou1", "frames 1");
        Assert.Equal(1, Gun1.hasxiaoyanORxiaoyin);
        Assert.Equal("xiaoyanqi", Fitted("kou1"));
        // An 8x scope is beyond the HDragon's 4x; the Base gun takes it.
        Run($"drag {Card("8beijing")} jing1", "frames 1");
        // Refused: currentMirror stays 0 and the card remains for jing2.
        Assert.Equal(0, Gun1.currentMirror);
        Run($"drag {Card("8beijing")} jing2", "frames 1");
        Assert.Equal(8, Gun2.currentMirror);
        Assert.Equal(0, Pack["8beijing"]);
        NoErrors();
    }

    [Fact]
    public void ANewAttachmentOnAFilledSlotReturnsTheOldOne()
    {
        OpenPack("4beijing", "4beijing");
        // Fitting one of the two 4beijing cards leaves 1 in the pack.
        Run($"drag {Card("4beijing")} jing1", "frames 1");
        Assert.Equal(1, Pack["4beijing"]);
        // Dropped on the fitted icon, the new scope goes on and the old one comes back, so the
        // mirror is still 4 and the pack holds 1 − 1 + 1 = 1.
        Run($"drag {Card("4beijing")} peijian(Clone)", "frames 1");
        Assert.Equal((4, 1), (Gun1.currentMirror, Pack["4beijing"]));
        NoErrors();
    }

    [Fact]
    public void AFittedScopeAppearsOnTheGunAndSetsTheAimingView()
    {
        OpenPack("4beijing");
        Run($"drag {Card("4beijing")} jing1", "frames 2");
        // The scope model placed under MirrorPoint carries mirrorType 4.
        Assert.Equal(4, Gun1.MirrorPoint.GetChild(0).GetComponent<MirrorTYPE>().mirrorType);
        // Closes the pack and aims with Mouse1: with the 4 scope the camera is expected near 20
        // degrees, checked to one decimal, and the first child of playerUI is hidden.
        Run("press Tab", "frames 40", "press Mouse1", "frames 30");
        Assert.Equal(20f, Me.GetComponent<playerMoter>().cam.fieldOfView, 1);
        Assert.False(Find("playerUI").transform.GetChild(0).gameObject.activeSelf);
        Run("press Mouse1", "frames 30");
        // Mouse1 again ends the aim and brings the view back to 60.
        Assert.Equal(60f, Me.GetComponent<playerMoter>().cam.fieldOfView, 0);
        NoErrors();
    }

    [Fact]
    public void AttachmentIconsGoBackToThePackOntoTheGroundOrToTheOtherGun()
    {
        OpenPack("xiaoyinqi", "qiangtuo", "4beijing");
        Run($"drag {Card("chuizhiwoba")} woba1", "frames 1");
        Run($"drag {Card("4beijing")} jing1", "frames 1");
        Run($"drag {Card("qiangtuo")} tuo2", "frames 1");
        // The scope moves to the Base gun, which allows 8x.
        Run("drag peijian(Clone) jing2", "frames 2");
        Assert.Equal((0, 4), (Gun1.currentMirror, Gun2.currentMirror));
        Assert.Equal("4beijing", Fitted("jing2"));
        // The grip has no slot on the Base gun: it goes back.
        Run("drag peijian(Clone) woba2", "frames 1");
        Assert.Equal("woba1", Find("peijian(Clone)").transform.parent.name);
        // things_bg takes the chuizhiwoba back into the pack, raising its count from 0 to 1.
        Run("drag peijian(Clone) things_bg", "frames 2");
        Assert.Null(Gun1.currentAccessoriesZhong);
        Assert.Equal(1, Pack["chuizhiwoba"]);
        // #2 is the second active peijian(Clone) in Engine.Objects order, expected here to be the
        // qiangtuo on tuo2; playerUI throws it to the ground with count 1.
        Run("drag peijian(Clone)#2 playerUI", "frames 2");
        Assert.Null(Gun2.currentAccessoriesHou);
        Assert.Equal(new[] { "qiangtuo:1" }, Ground);
        NoErrors();
    }

    [Fact]
    public void WithTheFirstGunDroppedAttachmentsStillGoOnAndOffTheSecond()
    {
        OpenPack("qiangtuo");
        // G drops the first gun; the second slot must still take and give back attachments.
        Run("press G", "frames 2");
        Run($"drag {Card("qiangtuo")} tuo2", "frames 2");
        Assert.Equal("qiangtuo", Gun2.currentAccessoriesHou.selfName);
        Run("drag peijian(Clone) things_bg", "frames 2");
        Assert.Null(Gun2.currentAccessoriesHou);
        Assert.Equal(1, Pack["qiangtuo"]);
        NoErrors();
    }

    [Fact]
    public void IconsAndCardsDroppedOnEmptySpaceGoBack()
    {
        OpenPack("4beijing");
        Run($"drag {Card("4beijing")} jing1", "frames 2");
        var card = Find(Card("bullet_45"));
        var cell = card.transform.parent;
        // A drag with no target drops on empty space, and the card must return to the cell it came
        // from.
        Run($"drag {Card("bullet_45")}", "frames 1");
        Assert.Same(cell, card.transform.parent);
        var scope = Find("peijian(Clone)");
        Run("drag peijian(Clone)", "frames 1");
        // The scope icon returns to jing1 and stays fitted.
        Assert.Equal(("jing1", 4), (scope.transform.parent.name, Gun1.currentMirror));
        var icon = Find(Icon("qiang1"));
        Run($"drag {Icon("qiang1")}", "frames 1");
        Assert.Equal("qiang1", icon.transform.parent.name);
        NoErrors();
    }

    [Fact]
    public void RecoilIsRecomputedFromTheFittedAttachments()
    {
        OpenPack("xiaoyanqi");
        var shoot = Me.GetComponent<playerShoot>();
        Run($"drag {Card("chuizhiwoba")} woba1", "frames 2");
        // The base vertical jitter 2 is scaled by 0.6 with chuizhiwoba fitted (1.2), and the
        // fade-out 0.3 by 0.8 (0.24). Both are private fields read by reflection and compared to
        // four decimals.
        Assert.Equal(2f * 0.6f, Private<float>(shoot, "currentVerJitter"), 4);
        Assert.Equal(0.3f * 0.8f, Private<float>(shoot, "currentFadeout"), 4);
        Run("drag peijian(Clone) things_bg", "frames 2");
        // Taking the grip off restores the unscaled 2.
        Assert.Equal(2f, Private<float>(shoot, "currentVerJitter"), 4);
        NoErrors();
    }
}
