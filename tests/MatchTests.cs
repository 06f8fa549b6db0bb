/*
 * Starts a match with this client as master, then checks what spawning, pausing, a remote copy and
 * the HUD set up. The local player's Body and Head go on the DontDraw layer and its camera becomes
 * the main one. A remote copy gets its input scripts and camera switched off and its model parts
 * on RemotePlayerLayer. Health is driven through damage commands, and both the HUD fill and a
 * remote nameplate scale with the remaining fraction.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// These are the layer numbers the scene gives the local player's own parts and a remote
    /// player's model parts.
    /// </summary>
    const int DontDraw = 11, RemotePlayerLayer = 10;

    [Fact]
    public void TheLocalPlayerSpawnsRegistersAndGetsItsHud()
    {
        StartMatch();
        Assert.Equal("Player 1001", Me.name);
        Assert.Equal("Ann ", Me.username);
        Assert.Same(Me, gameManager.GetPlayer("Player 1001"));
        // The spawn point must be one of the start transforms the game manager holds.
        Assert.Contains(Me.transform.position, gameManager.instance.startTransforms.Select(t => t.position));
        Assert.True(Find("playerUI").GetComponent<PlayerUI>() != null);
        Assert.Equal(DontDraw, Find("Body").layer);
        Assert.Equal(DontDraw, Find("Head").layer);
        Assert.Equal(Me.GetComponent<playerMoter>().cam, Camera.main);
        // The scene camera is switched off once the player's camera is the main one.
        Assert.False(Engine.Objects.Single(o => o.name == "SceneCamera").activeSelf);
        // As master, this client places thirteen pickups at the start.
        Assert.Equal(13, Engine.Objects.Count(o => o.GetComponent<PickUpObj>() != null));
        // Full health reads as a fraction of 1.
        Assert.Equal(1f, Me.GetHealthPct());
        NoErrors();
    }

    [Fact]
    public void EscapeTogglesThePauseMenuAndTheCursor()
    {
        StartMatch();
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        Run("press Escape");
        Assert.True(Find("PauseMenu").activeSelf && PauseMenu.IsOn);
        Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
        // While paused the player does not move.
        var at = Me.transform.position;
        // Forward input held for 30 frames while paused leaves the position unchanged, and the
        // same held axis moves the player once unpaused.
        Run("axis Vertical 1", "frames 30");
        Assert.Equal(at, Me.transform.position);
        Run("press Escape", "frames 30");
        Assert.False(PauseMenu.IsOn);
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        Assert.NotEqual(at, Me.transform.position);
        NoErrors();
    }

    [Fact]
    public void ARemoteCopyHasItsPartsOffAndItsModelOnRemotePlayer()
    {
        StartMatch();
        Run("remote Bob", "frames 2");
        var bob = gameManager.GetPlayer("Player 2001");
        Assert.False(bob.photonView.isMine);
        Assert.Equal("Bob", bob.username);
        // Scripts that act on input, and the copy's camera, are all disabled on the remote copy.
        Assert.All(new Behaviour[] { bob.GetComponent<playerController>(), bob.GetComponent<playerMoter>(), bob.GetComponent<PickUpControl>(),
            bob.GetComponent<playerShoot>(), bob.GetComponent<animatorControl>(), bob.GetComponent<playerMoter>().cam }, b => Assert.False(b.enabled));
        Assert.All(new[] { "Body", "Head" }, part => Assert.Equal(RemotePlayerLayer, bob.transform.GetChild(0).GetChild(0).Cast<Transform>().First(c => c.name == part).gameObject.layer));
        // Only the local player has a HUD, and the remote copy adds none.
        Assert.Single(Engine.Objects, o => o.GetComponent<PlayerUI>() != null);
        // The local player still looks through its own camera.
        Assert.Equal(Me.GetComponent<playerMoter>().cam, Camera.main);
        NoErrors();
    }

    [Fact]
    public void TheHudFollowsAimHealthScoreboardAndBackpackKeys()
    {
        StartMatch();
        // F picks up the first gun and Mouse1 toggles aiming: the first press hides the HUD's
        // first child, and the second brings the crosshair back.
        Run("press F", "frames 2", "press Mouse1", "frames 2");
        Assert.False(Find("playerUI").transform.GetChild(0).gameObject.activeSelf);
        Run("press Mouse1", "frames 2");
        Assert.True(Find("shootCross").activeSelf);

        // Damage of 30 leaves a health fraction of 0.7, which the health fill shows as its y
        // scale, while fuel stays at 1.
        Me.CmdTakeDamage(30, "Player 1001");
        Run("frames 1");
        Assert.Equal(0.7f, Find("healthFill").transform.localScale.y, 3);
        Assert.Equal(1f, Find("fuelFill").transform.localScale.y, 3);

        // The scoreboard shows only while P is held.
        Run("hold P", "frames 2");
        Assert.True(Find("scoreBoard").activeSelf);
        Run("release P", "frames 1");
        Assert.Throws<System.ArgumentException>(() => Find("scoreBoard"));

        // Tab slides the pack from x 170 to -170 within 40 frames and frees the cursor, and a
        // second Tab slides it back and locks the cursor.
        Run("press Tab", "frames 40");
        Assert.Equal(-170f, Find("pack").transform.localPosition.x, 2);
        Assert.True(PlayerUI.isLookingPack);
        Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
        Run("press Tab", "frames 40");
        Assert.Equal(170f, Find("pack").transform.localPosition.x, 2);
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));
        NoErrors();
    }

    [Fact]
    public void TheNameplateShowsThePlayersNameAndHealth()
    {
        StartMatch();
        Run("remote Bob", "frames 2");
        var bob = gameManager.GetPlayer("Player 2001");
        // Damage of 25 leaves 0.75, which the nameplate bar shows as its x scale.
        bob.CmdTakeDamage(25, "Player 1001");
        Run("frames 1");
        var plate = bob.GetComponentInChildren<playerNamePlate>().transform;
        Assert.Equal("Bob", plate.GetComponentInChildren<Text>().text);
        Assert.Equal(0.75f, plate.GetChild(0).GetChild(0).localScale.x, 3);
        NoErrors();
    }
}
