/*
 * Checks deaths, kills, respawns, the kill feed, the scoreboard, the pause menu and leaving a
 * room. Each test drives a match with a remote player and calls CmdTakeDamage directly where the
 * damage has to be exact. FeedLines and the scoreboard rows are both read through TextsOf, which
 * joins the texts of an object's direct children.
 */
using System.Linq;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LifeTests : GameTest
{
    static string[] FeedLines => Engine.Objects.Where(o => o.name == "killFeedItem(Clone)")
        .Select(o => string.Concat(o.GetComponentsInChildrenTexts())).ToArray();

    [Fact]
    public void ARemotePlayerShotDownDiesOnceIsCountedAndComesBack()
    {
        StartMatch();
        PickUpAll();
        // Reloads first (125 frames), then lets the remote Bob join before firing.
        Run("press Reload", "frames 125", "remote Bob", "frames 5");
        var bob = gameManager.GetPlayer("Player 2001");
        Run("hold Fire1", "frames 60", "release Fire1", "frames 20");
        // Bob ends at 0 health with one death and no kills, and Ann has one kill.
        Assert.Equal((0f, 1, 0), (bob.GetHealthPct(), bob.deaths, bob.kills));
        Assert.Equal(1, Me.kills);
        Assert.Equal(new[] { "Ann  击杀了 Bob" }, FeedLines);
        // 190 frames later the feed line is gone and Bob is back at full health at one of the
        // start transforms, with his playerController disabled.
        Run("frames 190");
        Assert.Empty(FeedLines);
        Assert.Equal(1f, bob.GetHealthPct());
        Assert.Contains(bob.transform.position, gameManager.instance.startTransforms.Select(t => t.position));
        Assert.False(bob.GetComponent<playerController>().enabled);
        NoErrors();
    }

    [Fact]
    public void ADeadLocalPlayerCannotActSeesTheSceneCameraAndRespawns()
    {
        StartMatch();
        // One pickup, the remote Bob, and 36 frames of mouse X turning before the damage.
        Run("press F", "frames 2", "remote Bob", "frames 2", "axis Mouse X 1", "frames 36", "axis Mouse X 0", "frames 2");
        Me.CmdTakeDamage(60, "Player 2001");
        Me.CmdTakeDamage(60, "Player 2001");
        Me.CmdTakeDamage(60, "Player 2001");
        Run("frames 1");
        // Three hits of 60 in one frame must still count one death and one kill.
        Assert.Equal((1, 1), (Me.deaths, gameManager.GetPlayer("Player 2001").kills));
        Assert.Equal("SceneCamera", Camera.main.name);
        // Find throws ArgumentException for playerUI while the player is dead.
        Assert.Throws<System.ArgumentException>(() => Find("playerUI"));

        var at = Me.transform.position;
        // Forward axis and Fire1 held for 60 frames must neither move the dead player nor spawn a
        // bullet.
        Run("axis Vertical 1", "hold Fire1", "frames 60", "release Fire1", "axis Vertical 0");
        Assert.Equal(at, Me.transform.position);
        Assert.Equal(0, Engine.Objects.Count(o => o.GetComponent<bullet_base>() != null));

        // After 1 + 60 + 130 frames the player is back: full health, at a start transform, with
        // its own camera as main, playerUI shown and able to walk.
        Run("frames 130");
        Assert.Equal(1f, Me.GetHealthPct());
        Assert.Contains(Me.transform.position, gameManager.instance.startTransforms.Select(t => t.position));
        Assert.Equal(Me.GetComponent<playerMoter>().cam, Camera.main);
        Assert.True(Find("playerUI").activeSelf);
        Run("axis Vertical 1", "frames 30");
        Assert.NotEqual(at, Me.transform.position);
        NoErrors();
    }

    [Fact]
    public void TheScoreboardHasOneRowAPlayerRebuiltEachTimeItOpens()
    {
        StartMatch();
        Run("remote Bob", "frames 2");
        // Bob takes 100 from Player 1001, Ann, so the rows read name|kills|deaths: Ann 1|0 and Bob
        // 0|1.
        gameManager.GetPlayer("Player 2001").CmdTakeDamage(100, "Player 1001");
        // Opened twice to check the list is rebuilt rather than added to: still one row per
        // player.
        for (int open = 0; open < 2; open++)
        {
            Run("hold P", "frames 2");
            var rows = Find("list").transform.Cast<Transform>().Select(r => string.Join("|", r.gameObject.GetComponentsInChildrenTexts())).OrderBy(r => r);
            Assert.Equal(new[] { "Ann |1|0", "Bob|0|1" }, rows);
            Run("release P", "frames 2");
        }
        NoErrors();
    }

    [Fact]
    public void ThePauseMenuOpensOnItsFirstTabAndSwitchesTabs()
    {
        StartMatch();
        Run("press Escape", "click PauseMenu SetP3");
        // Escape opens the menu and SetP3 shows panel3 alone; panel2 is read through
        // Engine.Objects because it is inactive. The chosen tab's image has alpha 0.4, and the
        // others have 0.
        Assert.Equal((false, false, true), (Find("PauseMenu").transform.GetChild(1).gameObject.activeSelf, Engine.Objects.Single(o => o.name == "panel2").activeSelf, Find("panel3").activeSelf));
        Assert.Equal(0.4f, Find<Image>("tab3").color.a, 3);
        Assert.Equal(0f, Find<Image>("tab1").color.a, 3);
        Run("click PauseMenu SetP2");
        Assert.True(Find("panel2").activeSelf);
        // Closing and reopening the menu starts on panel1 again, with tab2 cleared.
        Run("press Escape", "frames 1", "press Escape");
        Assert.True(Find("panel1").activeSelf);
        Assert.Equal(0f, Find<Image>("tab2").color.a, 3);
        NoErrors();
    }

    [Fact]
    public void LeavingTheRoomGoesThroughTheLoadingScreenToTheLobbyAndANewMatch()
    {
        StartMatch();
        Run("remote Bob", "frames 2", "press Escape", "click PauseMenu LeaveRoom", "frames 3");
        // Three frames after LeaveRoom the Loading scene is active and the player is out of the
        // room, which Bob keeps alone.
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.False(PhotonNetwork.inRoom);
        // The other player keeps the room.
        Assert.Equal("Bob", RoomServer.Rooms.Single().Players.Single().NickName);
        // 70 more frames reach the Lobby: the loading panel is gone and r1 is listed with 1 of 8
        // players.
        Run("frames 70");
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.True(PhotonNetwork.insideLobby);
        Assert.Throws<System.ArgumentException>(() => Find("loadingPanel"));
        Assert.Equal("r1(1/8)", Find("roomListItem(Clone)").GetComponentInChildren<Text>().text);

        // A new room r2 starts a fresh Game scene: the local player is Player 1001 again, alone,
        // with all 13 pickups back.
        Run("click hostGame SetRoomName r2", "click hostGame CreateRoom", "frames 5");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("Player 1001", Me.name);
        Assert.Single(gameManager.GetAllPlayers());
        Assert.Equal(13, Engine.Objects.Count(o => o.GetComponent<PickUpObj>() != null));
    }
}

static class TextsOf
{
    /// <summary>
    /// Only direct children are read, in child order; Text components deeper down are skipped.
    /// </summary>
    public static string[] GetComponentsInChildrenTexts(this GameObject go) =>
        go.transform.Cast<Transform>().Select(c => c.GetComponent<Text>()).Where(t => t != null).Select(t => t.text).ToArray();
}
