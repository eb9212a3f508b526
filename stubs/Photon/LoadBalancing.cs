// Stands in for Photon's LoadBalancing client (ExitGames.Client.Photon.LoadBalancing), used for
// matchmaking only: the master server, its lobby, and rooms kept in the back end file beside the
// PlayFab stand-in's data, so clients in two processes meet. Here LoadBalancingClient is a
// MonoBehaviour (the game adds its subclass with AddComponent); operation responses and state
// changes are delivered from Service(), on a frame after the operation.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Internal;
using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState { Uninitialized, ConnectedToMaster, JoinedLobby, Joining, Joined, Disconnected }

    public enum CustomAuthenticationType : byte { Custom = 0 }

    public enum LobbyType : byte { AsyncRandomLobby = 3 }

    public static class OperationCode
    {
        public const byte WebRpc = 219;
        public const byte JoinRandomGame = 225;
        public const byte JoinGame = 226;
        public const byte CreateGame = 227;
        public const byte JoinLobby = 229;
    }

    public static class ErrorCode
    {
        public const int Ok = 0;
        public const int InvalidOperationCode = -2;
        public const int JoinFailedFoundInactiveJoiner = 32749;
        public const int NoRandomMatchFound = 32760;
        public const int GameFull = 32765;
    }

    public static class EventCode
    {
        public const byte Join = 255;
    }

    public static class ParameterCode
    {
        public const byte RoomName = 255;
    }

    public class LoadBalancingPeer : PhotonPeer { }

    public class AuthenticationValues
    {
        internal readonly Dictionary<string, string> m_parameters = new Dictionary<string, string>();

        public CustomAuthenticationType AuthType { get; set; }

        public void AddAuthParameter(string key, string value) { m_parameters[key] = value; }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public int EmptyRoomTtl;
        public int PlayerTtl;
        public bool CheckUserOnJoin;
    }

    public class TypedLobby
    {
        public TypedLobby(string name, LobbyType type) { }
    }

    public class RaiseEventOptions
    {
        public static readonly RaiseEventOptions Default = new RaiseEventOptions();
    }

    /// <summary>The room this client is in; closing it closes it in the registry.</summary>
    public class Room
    {
        internal Room(string name) { Name = name; }

        public string Name { get; private set; }

        public bool IsOpen
        {
            get { return Backend.Use(b => b.Rooms.TryGetValue(Name, out RoomRecord room) && room.Open); }
            // Writes to the shared back end, so random joins in other processes skip a closed
            // room. Real Photon sends a room property change through the game server instead.
            set { Backend.Use(b => b.Rooms.TryGetValue(Name, out RoomRecord room) && (room.Open = value)); }
        }
    }

    /// <summary>No WebRpc is ever answered here; the type only carries a response.</summary>
    public class WebRpcResponse
    {
        public WebRpcResponse(OperationResponse response)
        {
            ReturnCode = response.ReturnCode;
            Name = string.Empty;
        }

        public int ReturnCode { get; private set; }
        public string Name { get; private set; }

        public string ToStringFull() { return "WebRpcResponse " + Name + ": " + ReturnCode; }
    }

    /// <summary>A room in the registry; members stay (inactive) after leaving, as players never time out.</summary>
    internal sealed class RoomRecord
    {
        public bool Open;
        public int MaxPlayers;
        public int EmptyRoomTtl;
        public long EmptyUntil;
        public List<string> Members = new List<string>();
        public List<string> Active = new List<string>();
    }

    public class LoadBalancingClient : MonoBehaviour
    {
        public enum ServerConnection { MasterServer, GameServer }

        readonly Queue<(float time, Action action)> m_incoming = new Queue<(float, Action)>();
        string m_userId;

        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            loadBalancingPeer = new LoadBalancingPeer();
        }

        public LoadBalancingPeer loadBalancingPeer { get; private set; }
        public string AppId { get; set; }
        public string AppVersion { get; set; }
        public AuthenticationValues AuthValues { get; set; }
        public Action<ClientState> OnStateChangeAction { get; set; }
        public ClientState State { get; private set; }
        public ServerConnection Server { get; private set; }
        public string MasterServerAddress { get; private set; }
        public bool IsConnectedAndReady { get; private set; }
        public Room CurrentRoom { get; private set; }

        /// <summary>Connects to the region's master server, then joins its lobby.</summary>
        public bool ConnectToRegionMaster(string region)
        {
            // No network is used and the call always returns true. The user ID comes from a
            // "username" auth parameter or else a new GUID, and it is kept for later connects.
            if (AuthValues != null && AuthValues.m_parameters.TryGetValue("username", out string userId))
            {
                m_userId = userId;
            }
            m_userId = m_userId ?? Guid.NewGuid().ToString("N");
            Send(() =>
            {
                Server = ServerConnection.MasterServer;
                MasterServerAddress = "master-" + region.ToLowerInvariant();
                IsConnectedAndReady = true;
                SetState(ClientState.ConnectedToMaster);
                Send(() =>
                {
                    SetState(ClientState.JoinedLobby);
                    OnOperationResponse(new OperationResponse { OperationCode = OperationCode.JoinLobby });
                });
            });
            return true;
        }

        public void Disconnect()
        {
            LeaveRoom();
            m_incoming.Clear();
            IsConnectedAndReady = false;
            Send(() =>
            {
                SetState(ClientState.Disconnected);
                OnStatusChanged(StatusCode.Disconnect);
            });
        }

        /// <summary>Delivers what has arrived since the last frame.</summary>
        public void Service() { Later.Drain(m_incoming); }

        /// <summary>
        /// Takes a place in an open room that has one free and does not hold this user (leaving the
        /// current room first); maxPlayers 0 matches any room size.
        /// </summary>
        public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, string[] expectedUsers)
        {
            LeaveRoom();
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string found = Backend.Use(b =>
            {
                // Expired empty rooms are removed only here, during a random join, not on a timer
                // as on a real server.
                foreach (string gone in b.Rooms.Where(r => r.Value.Active.Count == 0 && r.Value.EmptyUntil < now).Select(r => r.Key).ToList())
                {
                    b.Rooms.Remove(gone);
                }
                // The custom room properties and expected users are ignored. The user becomes a
                // member at once, before the response is delivered.
                KeyValuePair<string, RoomRecord> match = b.Rooms.FirstOrDefault(r => r.Value.Open && !r.Value.Members.Contains(m_userId)
                    && (r.Value.MaxPlayers == 0 || r.Value.Members.Count < r.Value.MaxPlayers)
                    && (expectedMaxPlayers == 0 || r.Value.MaxPlayers == expectedMaxPlayers));
                match.Value?.Members.Add(m_userId);
                match.Value?.Active.Add(m_userId);
                return match.Key;
            });
            Send(() =>
            {
                OperationResponse response = new OperationResponse { OperationCode = OperationCode.JoinRandomGame };
                if (found == null)
                {
                    response.ReturnCode = ErrorCode.NoRandomMatchFound;
                    response.DebugMessage = "No match found";
                }
                else
                {
                    response.Parameters[ParameterCode.RoomName] = found;
                    Send(() => Entered(found, OperationCode.JoinGame));
                }
                OnOperationResponse(response);
            });
            return true;
        }

        public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers)
        {
            LeaveRoom();
            // An existing room with this name is replaced; real Photon answers an error when the
            // room already exists.
            Backend.Use(b => b.Rooms[roomName] = new RoomRecord
            {
                Open = true,
                MaxPlayers = roomOptions?.MaxPlayers ?? 0,
                EmptyRoomTtl = roomOptions?.EmptyRoomTtl ?? 0,
                Members = { m_userId },
                Active = { m_userId },
            });
            Send(() => Entered(roomName, OperationCode.CreateGame));
            return true;
        }

        public bool OpJoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers)
        {
            LeaveRoom();
            Backend.Use(b =>
            {
                if (!b.Rooms.TryGetValue(roomName, out RoomRecord room))
                {
                    b.Rooms[roomName] = room = new RoomRecord { Open = true, MaxPlayers = roomOptions?.MaxPlayers ?? 0, EmptyRoomTtl = roomOptions?.EmptyRoomTtl ?? 0 };
                }
                if (!room.Members.Contains(m_userId))
                {
                    room.Members.Add(m_userId);
                }
                room.Active.Add(m_userId);
                return room;
            });
            Send(() => Entered(roomName, OperationCode.JoinGame));
            return true;
        }

        /// <summary>
        /// A room that no longer exists is created afresh, whereas real Photon's rejoin fails in
        /// that case.
        /// </summary>
        public bool OpReJoinRoom(string roomName) { return OpJoinOrCreateRoom(roomName, null, null, null); }

        /// <summary>Nobody listens for events here.</summary>
        public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions) { return true; }

        public virtual void OnStatusChanged(StatusCode statusCode) { }
        public virtual void OnOperationResponse(OperationResponse operationResponse) { }
        public virtual void OnEvent(EventData photonEvent) { }

        void Send(Action message) { m_incoming.Enqueue((Time.time, message)); }

        void SetState(ClientState state)
        {
            State = state;
            OnStateChangeAction?.Invoke(state);
        }

        void Entered(string roomName, byte operationCode)
        {
            Server = ServerConnection.GameServer;
            CurrentRoom = new Room(roomName);
            SetState(ClientState.Joined);
            OnOperationResponse(new OperationResponse { OperationCode = operationCode });
        }

        /// <summary>Leaves the current room (the user stays a member); an empty room lives on for its EmptyRoomTtl.</summary>
        void LeaveRoom()
        {
            if (CurrentRoom == null)
            {
                return;
            }
            string name = CurrentRoom.Name;
            Backend.Use(b =>
            {
                if (b.Rooms.TryGetValue(name, out RoomRecord room) && room.Active.Remove(m_userId) && room.Active.Count == 0)
                {
                    room.EmptyUntil = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + room.EmptyRoomTtl;
                }
                return room;
            });
            CurrentRoom = null;
            Server = ServerConnection.MasterServer;
            State = ClientState.JoinedLobby;
        }
    }
}
