using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game from scene 0, as the host does, and drives it by typed commands.</summary>
public abstract class GameTest
{
    protected readonly StringWriter Screen = new StringWriter();
    protected readonly Host Host;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        UserAccountManager.IsLoggedIn = false;
        UserAccountManager.AplayerUsername = "";
        PauseMenu.IsOn = false;
        PlayerUI.isLookingPack = false;
        PackToLook.ToUpdate = false;
        Host = new Host(Screen);
        Host.Boot();
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines) Assert.True(Host.Execute(line));
    }

    protected string Show()
    {
        Screen.GetStringBuilder().Clear();
        Run("show");
        return Screen.ToString();
    }

    protected static GameObject Find(string name) => Host.Find(name);
    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();
    /// <summary>The name the host's commands know this object by.</summary>
    protected static string Handle(GameObject go) =>
        go.name + "#" + (Engine.Objects.Where(o => o.activeInHierarchy && o.name == go.name).ToList().IndexOf(go) + 1);

    protected static Player Me => Host.LocalPlayer();
    protected static WeaponManager Weapons => Me.GetComponent<WeaponManager>();

    /// <summary>No script threw and nothing logged an error.</summary>
    protected static void NoErrors() => Assert.Empty(Engine.Errors);

    protected void ToLobby() => Run("frames 30");

    protected void StartMatch(string name = "Ann")
    {
        ToLobby();
        Run($"text nameField {name}", "click netManager SetPlayerName", "click hostGame SetRoomName r1", "click hostGame CreateRoom", "frames 5");
    }

    /// <summary>F on each of the thirteen pickups in the row ahead.</summary>
    protected void PickUpAll()
    {
        for (int i = 0; i < 13; i++) Run("press F", "frames 2");
    }

    /// <summary>An item put down ahead, as the master puts down a dropped one, and picked up with F.</summary>
    protected void PickUpPutDown(string pickup)
    {
        gameManager.instance.InsObj(pickup, gameManager.instance.weaponPickupTransform[0].position, Quaternion.identity, 0, 1);
        Run("frames 1", "press F", "frames 1");
    }

    protected static T Private<T>(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }
}
