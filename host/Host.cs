using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays the player's part: starts the build at scene 0, turns typed commands into input and frames,
/// and prints what the screen would show. Exceptions thrown by scripts are printed as Unity's console would.
/// </summary>
public class Host
{
    static readonly string[] Buttons = { "Fire1", "Jump", "Reload" };
    readonly TextWriter output;

    public Host(TextWriter output)
    {
        this.output = output;
    }

    public void Boot()
    {
        Engine.Reset();
        Engine.Logged += Print;
        Project.Setup();
        Engine.LoadScene(0);
    }

    string lastLine;
    int repeats;

    // Like the console's Collapse: a line logged again and again is printed once, then counted.
    void Print(string line)
    {
        if (line == lastLine)
        {
            repeats++;
            return;
        }
        Flush();
        output.WriteLine(line);
        lastLine = line;
    }

    void Flush()
    {
        if (repeats > 0) output.WriteLine($"(the same {repeats} more time{(repeats > 1 ? "s" : "")})");
        repeats = 0;
        lastLine = null;
    }

    public const string Help = @"frames N              run N frames (60 a second)
press KEY             run one frame with KEY down (a KeyCode name, Fire1, Jump, Reload, Mouse0 or Mouse1)
hold KEY / release KEY
axis NAME VALUE       Horizontal, Vertical, Mouse X, Mouse Y, Mouse ScrollWheel
text OBJECT VALUE     type into an InputField
click OBJECT METHOD [ARG]   a button's call: a public method of a component on OBJECT
drag OBJECT [TARGET]  drag a UI object onto another, or onto empty space
remote NAME           another player joins the room and spawns in the line of fire
room NAME N           someone else's room for N players appears
login NAME DATA       sign in as NAME, whose account data is DATA (such as kills=7;deaths=2)
show                  what the screen shows
help, quit
OBJECT is an active object's name; NAME#2 is the second one of that name.";

    /// <summary>Runs one command line; false when it asks to quit.</summary>
    public bool Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "frames":
                    for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
                    break;
                case "press":
                    Input.Hold(Control(words[1]), true);
                    Engine.Frame();
                    Input.Hold(Control(words[1]), false);
                    break;
                case "hold":
                case "release":
                    Input.Hold(Control(words[1]), words[0] == "hold");
                    break;
                case "axis":
                    Input.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1], CultureInfo.InvariantCulture));
                    break;
                case "text":
                    Find(words[1]).GetComponent<InputField>().text = string.Join(" ", words[2..]);
                    break;
                case "click":
                    Click(Find(words[1]), words[2], words.Length > 3 ? string.Join(" ", words[3..]) : null);
                    break;
                case "drag":
                    var dragged = Find(words[1]);
                    var target = words.Length > 2 ? Find(words[2]) : null;
                    Engine.Frame(() => EventSystem.Drag(dragged, target));
                    break;
                case "remote":
                    Remote(words[1]);
                    break;
                case "room":
                    if (RoomServer.OpenRoom(words[1], byte.Parse(words[2]), Project.GameScene) == null) output.WriteLine("that room name is taken");
                    break;
                case "login":
                    AccountServer.SetData(words[1], string.Join(" ", words[2..]));
                    UserAccountManager.IsLoggedIn = true;
                    UserAccountManager.AplayerUsername = words[1];
                    break;
                case "show":
                    Show();
                    break;
                case "help":
                    output.WriteLine(Help);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine($"unknown command \"{words[0]}\"; help lists them");
                    break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine($"{line}: {e.Message}");
        }
        Flush();
        return true;
    }

    static string Control(string name)
    {
        if (Buttons.Contains(name) || Enum.TryParse<KeyCode>(name, out _)) return name;
        throw new ArgumentException($"no key or button \"{name}\"");
    }

    /// <summary>An active object by name; NAME#n is the n-th of that name.</summary>
    public static GameObject Find(string name)
    {
        int index = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name[(hash + 1)..], out index)) name = name[..hash];
        var found = Engine.Objects.Where(o => o.activeInHierarchy && o.name == name).Skip(index - 1).FirstOrDefault();
        return found ?? throw new ArgumentException($"no active object \"{name}\"");
    }

    void Click(GameObject go, string method, string arg)
    {
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.Name == method && x.GetParameters().Length <= 1)
                .OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            if (m == null) continue;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0]
                : new[] { Convert.ChangeType(arg ?? (ps[0].ParameterType == typeof(string) ? "" : "0"), ps[0].ParameterType, CultureInfo.InvariantCulture) };
            Engine.Frame(() => m.Invoke(c, args));
            return;
        }
        throw new ArgumentException($"{go.name} has no public method {method}");
    }

    void Remote(string name)
    {
        var me = LocalPlayer();
        if (me == null)
        {
            output.WriteLine("no local player to stand in front of");
            return;
        }
        var t = me.transform;
        Vector3 spot = t.position + t.forward * 5f;
        if (RoomServer.JoinPlayer(name, Prefabs.Player.name, spot, Quaternion.LookRotation(-t.forward)) == null)
            output.WriteLine("the room is full");
    }

    public static global::Player LocalPlayer() => Engine.Objects.Select(o => o.GetComponent<global::Player>())
        .FirstOrDefault(p => p != null && p.photonView.isMine);

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    void Show()
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        output.WriteLine($"scene {scene.buildIndex} {scene.name}{(PhotonNetwork.inRoom ? ", in a room" : PhotonNetwork.insideLobby ? ", in the lobby" : "")}");
        output.WriteLine($"cursor {(Cursor.visible ? "shown" : "hidden")}, {Cursor.lockState}");
        foreach (var p in Engine.Objects.Select(o => o.GetComponent<global::Player>()).Where(p => p != null))
            ShowPlayer(p);
        var loot = Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<PickUpObj>() != null).Select(o => o.name.Replace("(Clone)", ""));
        if (loot.Any()) output.WriteLine("on the ground: " + string.Join(", ", loot));
        foreach (var door in Engine.Objects.Select(o => o.GetComponent<OpenDoorBase>()).Where(d => d != null && d.gameObject.activeInHierarchy))
            output.WriteLine($"door {door.name}: {(door.isOpened ? "open" : "shut")}, turned {Number(door.transform.localEulerAngles.y)}");
        // Every active UI Text and Image; images without art only when a bar's scale or fill says something.
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string path = Path(go.transform);
            if (go.GetComponent<Text>() is Text text && text.enabled)
                output.WriteLine($"  {path}: \"{text.text}\"{(text.color.a < 1 ? $" alpha {text.color.a:0.##}" : "")}");
            if (go.GetComponent<InputField>() is InputField field && field.enabled)
                output.WriteLine($"  {path}: field \"{field.text}\"");
            if (go.GetComponent<Image>() is Image image && image.enabled)
            {
                string extra = (image.fillAmount < 1 ? $" fill {image.fillAmount:0.##}" : "")
                    + (go.transform.localScale != Vector3.one ? $" scale {go.transform.localScale}" : "");
                if (image.sprite != null || extra != "") output.WriteLine($"  {path}: image {image.sprite?.name ?? "-"}{extra}");
            }
        }
    }

    void ShowPlayer(global::Player p)
    {
        var t = p.transform;
        bool mine = p.photonView.isMine;
        output.WriteLine($"{(mine ? "local" : "remote")} {t.name} \"{p.username}\": at {t.position}, facing {Number(t.eulerAngles.y)}, " +
                         $"health {p.GetHealthPct() * 100:0}%, kills {p.kills}, deaths {p.deaths}");
        if (!mine) return;
        var motor = p.GetComponent<playerMoter>();
        var cam = motor.cam;
        output.WriteLine($"  view: pitch {Signed(cam.transform.parent.localEulerAngles.x)}, fov {cam.fieldOfView:0.#}, " +
                         $"{(motor.isThirdPerson ? "third" : "first")} person, camera {(Camera.main == cam ? "player's" : "scene")}");
        var wm = p.GetComponent<WeaponManager>();
        if (wm.weaponHolder == null) return;
        string Names(Transform holder) => holder.childCount == 0 ? "-" : string.Join(",", holder.Cast<Transform>().Select(c => c.name));
        output.WriteLine($"  hand: {Names(wm.weaponHolder)}, back: {Names(wm.backHolder[0])} | {Names(wm.backHolder[1])}, choice {wm.NumPlayerChoose}" +
                         (wm.hasGun ? $", bullets {wm.GetCurrentWeapon().bullets}/{wm.GetCurrentWeapon().maxBullets}" : "") +
                         (wm.isReloading ? ", reloading" : ""));
        var pack = wm.pack;
        if (pack?.objDictionary != null)
            output.WriteLine($"  backpack: weapons {pack.weapon_1}, {pack.weapon_2}; " +
                             string.Join(", ", pack.objDictionary.Select(kv => $"{kv.Key} {kv.Value}")));
    }

    static string Number(float v) => (Math.Abs(v) < 0.05f ? 0f : v).ToString("0.#", CultureInfo.InvariantCulture);
    static string Signed(float degrees) => Number(degrees > 180 ? degrees - 360 : degrees);
}

