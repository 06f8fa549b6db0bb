/*
 * Drives the lobby through typed commands and clicks, then checks the Photon state, the room
 * server and the active scene. Most tests reach the lobby first, then connect and save a name,
 * create or join rooms by name, at random or from the list, or read account stats. A taken room
 * name or a full room must leave the player in the lobby and out of any room. The last test reads
 * kills and deaths straight from data strings, with no scene involved.
 */
using System.Linq;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// This is read fresh on each use, so loops and asserts see the scene as it stands after the
    /// last Run.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void ConnectsHidesTheLoadingPanelAndRemembersTheTypedName()
    {
        while (Scene != "Lobby") Run("frames 1");
        // One frame into the lobby the loading panel is still up, and three more frames connect
        // and remove it.
        Run("frames 1");
        Assert.True(Find("loadingPanel").activeSelf);
        Run("frames 3");
        Assert.True(PhotonNetwork.connected && PhotonNetwork.insideLobby);
        // Find throwing here is how the test shows the panel is gone.
        Assert.Throws<System.ArgumentException>(() => Find("loadingPanel"));

        Run("text nameField Ann", "click netManager SetPlayerName");
        // The live name ends with a space that the saved one lacks: after the restart, both the
        // field and the name read Ann without it.
        Assert.Equal("Ann ", PhotonNetwork.playerName);
        // Started again, as the player would start the game again: the saved name is in the field.
        Host.Boot();
        // After the restart, ToLobby walks through loading again before the field is read.
        ToLobby();
        Assert.Equal("Ann", Find<InputField>("nameField").text);
        Assert.Equal("Ann", PhotonNetwork.playerName);
        NoErrors();
    }

    [Fact]
    public void ANamedRoomHoldsEightAndItsMasterLoadsTheGame()
    {
        StartMatch();
        // Single also proves that no second room was made.
        var room = RoomServer.Rooms.Single();
        Assert.Equal("r1", room.Name);
        // A named room holds eight, where the random-join room below holds four.
        Assert.Equal(8, room.MaxPlayers);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal("Game", Scene);
        NoErrors();
    }

    [Fact]
    public void ARandomJoinMakesNewroomWhenNoneIsOpen()
    {
        ToLobby();
        Run("click hostGame CreateRoom", "frames 5");
        var room = RoomServer.Rooms.Single();
        // With no open room, the random join creates a room named newroom with four places and
        // moves on to the game.
        Assert.Equal(("newroom", 4), (room.Name, (int)room.MaxPlayers));
        Assert.Equal("Game", Scene);
        NoErrors();
    }

    [Fact]
    public void ARandomJoinEntersAnOpenRoomAndFollowsItsLevel()
    {
        ToLobby();
        // The open room already holds one player, so joining it makes two, and this client is not
        // the master.
        Run("room open 3", "click hostGame CreateRoom", "frames 3");
        Assert.Equal(2, RoomServer.Rooms.Single().Players.Count);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal("Game", Scene);
        Run("frames 2");
        // Two more frames spawn the local player as Player 2001, where a master gets Player 1001
        // in MatchTests.
        Assert.Equal("Player 2001", Me.name);
        // Only a master puts the pickups down.
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<PickUpObj>() != null);
        NoErrors();
    }

    [Fact]
    public void TheRoomListShowsARowPerRoomAndARowJoinsItsRoom()
    {
        ToLobby();
        Run("room open 3", "room big 8", "frames 2");
        // Rows are read in scene order, and each label is name(players/max).
        var rows = Engine.Objects.Where(o => o.name == "roomListItem(Clone)").Select(o => o.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "open(1/3)", "big(1/8)" }, rows);
        // The #2 picks the second row, the one for big, as the player count on big confirms.
        Run("click roomListItem(Clone)#2 joinRoom", "frames 3");
        Assert.Equal(2, RoomServer.Rooms.Single(r => r.Name == "big").Players.Count);
        Assert.Equal("Game", Scene);
        NoErrors();
    }

    [Fact]
    public void TheListIsRefilledOnEachUpdateAndAFullRoomCannotBeJoined()
    {
        ToLobby();
        // After two updates the list shows each room once, not full, full, other, so each update
        // rebuilds the rows rather than adding to them.
        Run("room full 1", "frames 2", "room other 4", "frames 2");
        var rows = Engine.Objects.Where(o => o.name == "roomListItem(Clone)").Select(o => o.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "full(1/1)", "other(1/4)" }, rows);
        // The click goes to the first row, full(1/1), whose one place is taken, so the join fails.
        Run("click roomListItem(Clone) joinRoom", "frames 3");
        Assert.Equal("Lobby", Scene);
        Assert.False(PhotonNetwork.inRoom);
        NoErrors();
    }

    [Fact]
    public void ATakenRoomNameFailsAndLeavesThePlayerInTheLobby()
    {
        ToLobby();
        // The name r1 is already held, so creating a room with it fails and the room count stays
        // at one.
        Run("room r1 4", "click hostGame SetRoomName r1", "click hostGame CreateRoom", "frames 5");
        Assert.Equal("Lobby", Scene);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Single(RoomServer.Rooms);
        NoErrors();
    }

    [Fact]
    public void TheAccountPanelShowsTheLoggedInUserAndTheirStats()
    {
        // Logging in before the lobby loads gives the account panel a user to show.
        Run("login ann kills=12;deaths=3");
        ToLobby();
        Assert.Equal("ann", Find<Text>("accountName").text);
        Assert.Equal("12 kills", Find<Text>("killCount").text);
        Assert.Equal("3 deaths", Find<Text>("deathCount").text);
        // Without a saved name, the account's name is the player's name.
        Assert.Equal("ann", PhotonNetwork.playerName);

        // LogOut runs twice, and the second call, with no one logged in, must still raise no
        // error.
        Run("click UserAccountLobby LogOut");
        Assert.False(UserAccountManager.IsLoggedIn);
        Run("click UserAccountLobby LogOut");
        NoErrors();
    }

    [Fact]
    public void WithoutALoginTheAccountPanelStaysAsItWas()
    {
        // Data held on the account server without a login does not reach the panel, and its texts
        // stay empty.
        AccountServer.SetData("ann", "kills=12;deaths=3");
        ToLobby();
        Assert.Equal("", Find<Text>("accountName").text);
        Assert.Equal("", Find<Text>("killCount").text);
        NoErrors();
    }

    [Theory]
    [InlineData("kills=7;deaths=2", 7, 2)]
    [InlineData("deaths=4", 0, 4)]
    [InlineData("kills=x;deaths=", 0, 0)]
    [InlineData(null, 0, 0)]
    public void DataStringsReadBackKillsAndDeaths(string data, int kills, int deaths)
    {
        // Missing keys, values that are not numbers, empty values and null data each read as 0.
        Assert.Equal(kills, DataTranslator.DataToKills(data));
        Assert.Equal(deaths, DataTranslator.DataToDeaths(data));
    }
}
