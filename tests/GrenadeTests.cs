/*
 * Throws grenades in a match against the remote player Bob and checks counts, effects and damage
 * by frame counts, at the stub clock's 60 frames a second. TakeGrenade picks up the row of items,
 * adds Bob and selects the grenade slot with Alpha3. Count reads the pack's stock of one kind, and
 * Effects counts live clones of an effect.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GrenadeTests : GameTest
{
    static int Count(string key) => Weapons.pack.objDictionary[key];
    static int Effects(string name) => Engine.Objects.Count(o => o.name == name + "(Clone)");

    void TakeGrenade()
    {
        StartMatch();
        PickUpAll();
        Run("remote Bob", "frames 2", "press Alpha3", "frames 45");
    }

    [Fact]
    public void AThrownGrenadeBlastsTheRemotePlayerNearbyInRings()
    {
        TakeGrenade();
        var bob = gameManager.GetPlayer("Player 2001");
        // The slot shows 4, the 3 + 1 shoulei_use picked up.
        Assert.Equal("4", Find("grenade").transform.GetChild(1).GetComponent<Text>().text);
        Run("hold Fire1", "frames 30");
        // 30 held frames are 0.5 s, so the countdown text is expected between 2.45 and 2.55.
        Assert.InRange(float.Parse(Find("boomTime").transform.GetChild(3).GetComponent<Text>().text), 2.45f, 2.55f);
        Run("release Fire1", "frames 2");
        Assert.Equal(3, Count("shoulei_use"));
        var grenade = Engine.Objects.Single(o => o.GetComponent<grenade_base>() != null && o.transform.parent == null);
        Run("frames 100");
        var at = grenade.transform.position;
        // 100 frames after the throw the grenade rests at height 0.1.
        Assert.Equal(0.1f, at.y, 2);
        Run("frames 60");
        Assert.True(grenade == null);
        Assert.Equal(1, Effects("boomEffect"));
        // Bob stands within half the range: three or four rings of 20.
        Assert.InRange(bob.GetHealthPct(), 0.19f, 0.41f);
        Assert.True((bob.transform.position - at).magnitude > 1f);
        Assert.Equal(1f, Me.GetHealthPct());
        Run("frames 180");
        // 180 frames later the blast effect is gone.
        Assert.Equal(0, Effects("boomEffect"));
        NoErrors();
    }

    [Fact]
    public void SmokeDoesNoDamageAndItsCloudStays36Seconds()
    {
        TakeGrenade();
        // One frame of scroll wheel −1 switches to the smoke kind.
        Run("axis Mouse ScrollWheel -1", "frames 1", "axis Mouse ScrollWheel 0", "frames 1");
        Run("hold Fire1", "frames 5", "release Fire1", "frames 150");
        Assert.Equal(1, Count("smoke_use"));
        Assert.Equal(1, Effects("smokeEffect"));
        Assert.Equal(1f, gameManager.GetPlayer("Player 2001").GetHealthPct());
        // 150 + 2100 frames after release is 37.5 s, and the cloud is still there; 60 frames later
        // it is gone.
        Run("frames 2100");
        Assert.Equal(1, Effects("smokeEffect"));
        Run("frames 60");
        Assert.Equal(0, Effects("smokeEffect"));
        NoErrors();
    }

    [Fact]
    public void ThrowingTheLastOfTheChosenKindTakesTheFirstKindAgain()
    {
        TakeGrenade();
        Run("axis Mouse ScrollWheel -1", "frames 1", "axis Mouse ScrollWheel 0", "frames 1");
        for (int i = 0; i < 2; i++) Run("hold Fire1", "frames 5", "release Fire1", "frames 300");
        Assert.Equal(0, Count("smoke_use"));
        // With smoke at 0, the hand holds a single shoulei_use again, showing 4.
        Assert.Equal(1, Weapons.weaponHolder.childCount);
        Assert.Equal("shoulei_use(Clone)", Weapons.weaponHolder.GetChild(0).name);
        Assert.Equal("4", Find("grenade").transform.GetChild(1).GetComponent<Text>().text);
        NoErrors();
    }

    [Fact]
    public void TheNextThrowIsNotCutShortByTheLastOnesWait()
    {
        TakeGrenade();
        var animator = Me.transform.GetChild(0).GetChild(0).GetComponent<Animator>();
        Run("hold Fire1", "frames 5", "release Fire1", "frames 2");
        // Waits, at most 300 frames, for animator layer 1 to reach idle, so the next hold starts
        // after the first throw has finished.
        for (int i = 0; i < 300 && !animator.GetCurrentAnimatorStateInfo(1).IsName("idle"); i++) Run("frames 1");
        Run("hold Fire1", "frames 2");
        Assert.True(animator.GetCurrentAnimatorStateInfo(1).IsName("dun_zhunbei"));
        // No tothrow trigger may be left over from the first throw.
        Assert.False(animator.IsTriggerSet("tothrow"));
        Run("release Fire1", "frames 2");
        Assert.Equal(2, Count("shoulei_use"));
        NoErrors();
    }

    [Fact]
    public void AGrenadeThatGoesOffInTheHandCostsOneAndHurtsTheHolder()
    {
        TakeGrenade();
        Run("hold Fire1", "frames 170");
        // After 170 held frames, about 2.83 s, nothing has gone off yet.
        Assert.Equal(4, Count("shoulei_use"));
        Run("frames 15");
        // 15 frames later it bursts in the hand: one grenade is spent, the holder is at 0.2 health
        // and Bob is untouched.
        Assert.Equal(3, Count("shoulei_use"));
        Assert.Equal(0.2f, Me.GetHealthPct(), 3);
        Assert.Equal(1f, gameManager.GetPlayer("Player 2001").GetHealthPct());
        Assert.Equal(1, Effects("boomEffect"));
        NoErrors();
    }
}
