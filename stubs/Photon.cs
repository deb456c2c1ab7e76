// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon). The cloud is a
// folder on this machine (PHOTON_ROOMS, by default in the temp folder): a room is a file whose first
// line holds its size and properties, and each player appends its join, its events and its leave
// to it, and reads the others' lines each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }

    public class EventData
    {
        public byte Code;
        public object CustomData;
    }

    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new SendOptions();
    }
}

namespace Photon.Realtime
{
    public class Player
    {
        public string UserId { get; internal set; }
    }

    public class Room
    {
        public int PlayerCount => Photon.Pun.PhotonNetwork.PlayerList.Length;
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties = new Hashtable();
        public string[] CustomRoomPropertiesForLobby;
    }

    public enum ReceiverGroup { Others }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}

namespace Photon.Pun
{
    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
    }

    /// Reads the room each frame, as PUN's own handler does; kept across scenes.
    public class PhotonHandler : MonoBehaviour
    {
        void Update() => PhotonNetwork.Dispatch();
    }

    public static class PhotonNetwork
    {
        static readonly List<Action> queued = new List<Action>();
        static List<Player> players = new List<Player>();
        static string roomFile;
        static int readLines;
        static GameObject handler;

        static string Folder => Environment.GetEnvironmentVariable("PHOTON_ROOMS") ?? Path.Combine(Path.GetTempPath(), "photon_rooms");

        public static Player LocalPlayer { get; private set; }
        public static Player[] PlayerList => players.ToArray();
        public static Room CurrentRoom => roomFile == null ? null : new Room();

        public static bool ConnectUsingSettings()
        {
            if (LocalPlayer == null)
                AppDomain.CurrentDomain.ProcessExit += (sender, args) => Disconnect();
            LocalPlayer = new Player { UserId = Guid.NewGuid().ToString("N") };
            Directory.CreateDirectory(Folder);
            if (handler == null)
            {
                handler = new GameObject("PhotonHandler");
                handler.AddComponent<PhotonHandler>();
                UnityEngine.Object.DontDestroyOnLoad(handler);
            }
            Callback<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster());
            return true;
        }

        /// Joins the first room with a free place whose properties hold all the expected ones.
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            // Here expectedMaxPlayers is ignored and any property in the header can match; in PUN
            // a non-zero max players must match, and only properties listed in
            // CustomRoomPropertiesForLobby are matched.
            foreach (var file in Directory.GetFiles(Folder, "*.room"))
            {
                var lines = ReadLines(file);
                if (lines.Length == 0)
                    continue;
                var header = lines[0].Split(' ');
                if (int.Parse(header[0]) > lines.Count(l => l.StartsWith("join ")) && expectedCustomRoomProperties.All(p => header.Contains(p.Key + "=" + p.Value)))
                {
                    Enter(file);
                    return true;
                }
            }
            Callback<MonoBehaviourPunCallbacks>(c => c.OnJoinRandomFailed(32760, "No match found"));
            return false;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            var file = Path.Combine(Folder, (roomName ?? Guid.NewGuid().ToString("N")) + ".room");
            File.WriteAllText(file, roomOptions.MaxPlayers + string.Concat(roomOptions.CustomRoomProperties.Select(p => " " + p.Key + "=" + p.Value)) + "\n");
            Enter(file);
            return true;
        }

        static void Enter(string file)
        {
            roomFile = file;
            Append("join " + LocalPlayer.UserId);
            var lines = ReadLines(file);
            players = lines.Where(l => l.StartsWith("join ")).Select(l => l == "join " + LocalPlayer.UserId ? LocalPlayer : new Player { UserId = l.Substring(5) }).ToList();
            readLines = lines.Length;
            Callback<MonoBehaviourPunCallbacks>(c => c.OnJoinedRoom());
        }

        /// Sent to the other players of the room.
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            Append("event " + LocalPlayer.UserId + " " + eventCode + " " + Pack(eventContent));
            return true;
        }

        public static void Disconnect()
        {
            // No callback follows a disconnect in this stub, while PUN calls OnDisconnected on its
            // callback targets.
            if (roomFile != null)
            {
                Append("leave " + LocalPlayer.UserId);
                var lines = ReadLines(roomFile);
                if (lines.Count(l => l.StartsWith("join ")) == lines.Count(l => l.StartsWith("leave ")))
                    File.Delete(roomFile);
            }
            roomFile = null;
            players.Clear();
            queued.Clear();
        }

        /// <summary>
        /// Destroys only the local object; PUN's PhotonNetwork.Destroy removes a networked object
        /// for every player in the room.
        /// </summary>
        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);

        /// First the answers to this copy's calls, then what the others wrote to the room.
        internal static void Dispatch()
        {
            var calls = queued.ToList();
            queued.Clear();
            calls.ForEach(call => call());
            if (roomFile != null)
            {
                var lines = ReadLines(roomFile);
                for (; readLines < lines.Length; readLines++)
                {
                    var parts = lines[readLines].Split(' ', 4);
                    if (parts[1] == LocalPlayer.UserId)
                        continue;
                    // A leave line only drops the player from the list here; PUN also calls
                    // OnPlayerLeftRoom, which this stub never does.
                    if (parts[0] == "join")
                    {
                        var player = new Player { UserId = parts[1] };
                        players.Add(player);
                        Each<MonoBehaviourPunCallbacks>(c => c.OnPlayerEnteredRoom(player));
                    }
                    else if (parts[0] == "leave")
                        players.RemoveAll(p => p.UserId == parts[1]);
                    else
                    {
                        var data = new EventData { Code = byte.Parse(parts[2]), CustomData = Unpack(parts[3]) };
                        Each<IOnEventCallback>(c => c.OnEvent(data));
                    }
                }
            }
        }

        static void Callback<T>(Action<T> call) => queued.Add(() => Each(call));
        static void Each<T>(Action<T> call) => Array.ForEach(UnityEngine.Object.FindObjectsOfType<T>(), target => call(target));

        static void Append(string line) => File.AppendAllText(roomFile, line + "\n");

        /// Complete lines only: another copy may be writing.
        static string[] ReadLines(string file)
        {
            try
            {
                var text = File.ReadAllText(file);
                return text.Substring(0, text.LastIndexOf('\n') + 1).Split('\n', StringSplitOptions.RemoveEmptyEntries);
            }
            catch (IOException)
            {
                return new string[0];
            }
        }

        /// Strings, ints, Vector3, Quaternion and arrays of them, each tagged by its type.
        static string Pack(object o) => o switch
        {
            object[] array => "a" + string.Join("", array.Select(e => "\u001f" + Pack(e))),
            Vector3 v => FormattableString.Invariant($"v{v.x} {v.y} {v.z}"),
            Quaternion q => FormattableString.Invariant($"q{q.x} {q.y} {q.z} {q.w}"),
            int i => "i" + i,
            _ => "s" + o,
        };

        static object Unpack(string s)
        {
            var f = s.Substring(1).Split(' ').Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) ? x : 0).ToArray();
            switch (s[0])
            {
                case 'a': return s.Substring(1).Split('\u001f').Skip(1).Select(Unpack).ToArray();
                case 'v': return new Vector3(f[0], f[1], f[2]);
                case 'q': return new Quaternion(f[0], f[1], f[2], f[3]);
                case 'i': return int.Parse(s.Substring(1));
                default: return s.Substring(1);
            }
        }
    }
}
