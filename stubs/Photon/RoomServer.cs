// Stand-in for Photon's cloud: an in-process room server. It holds the rooms and their players; besides
// this client, it can stand for other players, so the host and the tests can open a room made by
// someone else and let another player join the current room with their player object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class ServerRoom
    {
        public string Name { get; internal set; }
        public byte MaxPlayers { get; internal set; }
        public List<PhotonPlayer> Players { get; } = new List<PhotonPlayer>();
        public int MasterId { get; internal set; }
        /// <summary>The level the master loaded, which joiners follow; -1 before.</summary>
        public int Level { get; internal set; } = -1;
        internal int nextActor = 1, sceneViews;
        internal readonly Dictionary<int, int> viewCounters = new Dictionary<int, int>();
    }

    public static class RoomServer
    {
        static readonly List<ServerRoom> rooms = new List<ServerRoom>();
        public static IReadOnlyList<ServerRoom> Rooms => rooms;

        internal static void Reset() => rooms.Clear();

        static void Enter(ServerRoom room, PhotonPlayer p)
        {
            p.ID = room.nextActor++;
            room.Players.Add(p);
            if (room.Players.Count == 1) room.MasterId = p.ID;
            PhotonNetwork.RoomListChanged();
        }

        internal static ServerRoom Create(string name, byte maxPlayers, PhotonPlayer creator)
        {
            if (rooms.Any(r => r.Name == name)) return null;
            var room = new ServerRoom { Name = name, MaxPlayers = maxPlayers };
            rooms.Add(room);
            Enter(room, creator);
            return room;
        }

        static bool HasSpace(ServerRoom r) => r.MaxPlayers == 0 || r.Players.Count < r.MaxPlayers;

        internal static ServerRoom Join(string name, PhotonPlayer p)
        {
            var room = rooms.FirstOrDefault(r => r.Name == name && HasSpace(r));
            if (room != null) Enter(room, p);
            return room;
        }

        internal static ServerRoom JoinRandom(PhotonPlayer p)
        {
            var room = rooms.FirstOrDefault(HasSpace);
            if (room != null) Enter(room, p);
            return room;
        }

        internal static void Leave(ServerRoom room, PhotonPlayer p)
        {
            room.Players.Remove(p);
            if (room.Players.Count == 0) rooms.Remove(room);
            else if (room.MasterId == p.ID) room.MasterId = room.Players.Min(x => x.ID);
            p.ID = -1;
            PhotonNetwork.RoomListChanged();
        }

        /// <summary>Someone else makes a room and, as its master, loads <paramref name="level"/>.</summary>
        public static ServerRoom OpenRoom(string name, byte maxPlayers, int level)
        {
            var room = Create(name, maxPlayers, new PhotonPlayer { NickName = name + "'s host" });
            if (room != null) room.Level = level;
            return room;
        }

        /// <summary>Another player joins this client's room and instantiates their player prefab at a
        /// place; it arrives here as a remote copy. Null when there is no room or it is full.</summary>
        public static GameObject JoinPlayer(string nickName, string prefabName, Vector3 position, Quaternion rotation)
        {
            var room = PhotonNetwork.Room;
            if (room == null || !HasSpace(room)) return null;
            var other = new PhotonPlayer { NickName = nickName };
            Enter(room, other);
            PhotonNetwork.PlayerJoined(other);
            room.viewCounters[other.ID] = 0;
            return PhotonNetwork.Spawn(prefabName, position, rotation, () => other.ID * 1000 + ++room.viewCounters[other.ID]);
        }
    }
}
