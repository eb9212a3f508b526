/*
 * Runs a Photon LoadBalancing client for two-player turn-based rooms, signed in through PlayFab,
 * and keeps a store of room records parsed from JSON game data. ConnectPhoton either connects
 * straight to the US region or first fetches a PlayFab Photon token, and
 * OnPhotonAuthenticationSuccess sets custom authentication and then connects. Update must pump
 * Service every frame, because the overridden callbacks fire from it. Operation responses drive
 * m_RoomState and the flags joinRoomOnConnect, joinForRandomGame and attemptingJoin. A random join
 * leads to a joinMpGame cloud script call, then a multiplayer data fetch, and finally one call of
 * m_joinRoomCallback with a result code. photonRoomStore gathers photonRoom entries by room id,
 * and each entry merges per-player data into two result slots that decide round winners.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using System;
using PlayFab.Json;


/// <summary>
/// A flat list of photonRoom entries in which the first m_iNumRooms slots are filled. The room id
/// is the key used to merge records.
/// </summary>
public class photonRoomStore
{

    

    private photonRoom[] m_Rooms;
    private int m_iNumRooms;

    public photonRoomStore()
    {
        // The capacity is fixed at 256 rooms.
        m_Rooms = new photonRoom[256];
        m_iNumRooms = 0;
    }

    public void Clear()
    {
        for (int i = 0; i < m_iNumRooms; i++)
            m_Rooms[i] = null;

        m_iNumRooms = 0;
    }


    /// <summary>
    /// A record whose room id is already stored is merged into that room. Otherwise a new room is
    /// built from the record and kept only if its parsed data is not old.
    /// </summary>
    public void AddRoom(string dataKey, string data, string ownerID, string roomID, string playerID)
    {
        Debug.Log("Active MP Game - Room Name - " + dataKey + " : "+ data);
        for (int i = 0; i < m_iNumRooms; i++)
        {
            if (m_Rooms[i].GetRoomID() == roomID)
            {
                m_Rooms[i].AddPlayerData(dataKey, data, ownerID, roomID, playerID);
                return;
            }
        }

        photonRoom room = new photonRoom(dataKey, data, ownerID, roomID, playerID);
        // ParseData sets m_bOldData when the record's v field is below 3, and such a room is
        // dropped.
        if (room.m_bOldData)
            return;

        m_Rooms[m_iNumRooms] = room;
        m_iNumRooms++;
    }

    public void AddRoomsToSaveData()
    {
        for (int i = 0; i < m_iNumRooms; i++)
        {
            saveDataManager.Instance.multiplayerData.AddRoom(m_Rooms[i]);
        }
    }

    public photonRoom GetRoom(int _iRoom)
    {
        return m_Rooms[_iRoom];
    }

    public int GetNumRooms()
    {
        return m_iNumRooms;
    }



    /// <summary>
    /// Linear search by room id that returns null when nothing matches.
    /// </summary>
    public photonRoom GetRoomByID(string roomId)
    {
        for (int i=0; i< m_iNumRooms; i++)
        {
            if (m_Rooms[i].GetRoomID() == roomId)
                return m_Rooms[i];
        }
        return null;
    }

}







/// <summary>
/// The Photon client and the multiplayer flow. Room names have the form owner-middle-rest, and the
/// part before the first '-' is treated as the owning username.
/// </summary>
public class photonManager : LoadBalancingClient
{

    /// <summary>
    /// Used as the room capacity in GetStandardRoomOptions and matched by JoinRandom's connected
    /// random join.
    /// </summary>
    const byte MaxPlayers = 2;



    /// <summary>
    /// Created in Awake, so the room-store methods need Awake to have run first.
    /// </summary>
    private photonRoomStore m_RoomStore;


    public photonManager() : base(ConnectionProtocol.Udp)
    {

    }


    static photonManager instance;
    public static photonManager Instance
    {
        get
        {
            // The first access builds a new GameObject carrying the component. Nothing else
            // assigns instance.
            if (instance == null)
            {
                GameObject go = new GameObject();
                instance = go.AddComponent<photonManager>();
            }

            return instance;
        }
    }



    /// <summary>
    /// Pending result for JoinRandom: 0 means no room was found or the join failed, 1 means the
    /// multiplayer data loaded, 2 means the data load or the joinMpGame call failed, and 3 means a
    /// connection error. process_JoinRoomCallback fires it at most once.
    /// </summary>
    System.Action<int> m_joinRoomCallback;

    /// <summary>
    /// Custom event codes. Of these, only EvPlayerJoinedGame is raised here, in playerLostCB.
    /// </summary>
    public const byte EvPlayerJoinedGame = 0x1;
    public const byte EvPlayerWonRound = 0xF;
    public const byte EvPlayerLostRound = 0x1E;
    public const byte EvDebugMessage = 0x63; // 99

    public void Awake()
    {
        // Keeps the client and its connection alive across scene loads.
        GameObject.DontDestroyOnLoad(this);
        this.AppId = GameVariables.Instance().photonRealtimeAppId;
        // Photon only matches clients that share AppId and AppVersion.
        this.AppVersion = "1.0"; 



        m_RoomState = stateNoRoom;

        m_RoomStore = new photonRoomStore();
    }


    public void OnApplicationQuit()
    {
        Disconnect();
    }


    



    /// <summary>
    /// If the client reports Disconnected, it connects to the US region directly with the current
    /// AuthValues. In any other state it caches the PlayFab id as playerId and requests a Photon
    /// token, and the connection happens in OnPhotonAuthenticationSuccess.
    /// </summary>
    public void ConnectPhoton()
    {

        if(State == ClientState.Disconnected)
        {
            ConnectToRegionMaster("US");
        }
        else
        {
            playerId = playfabManager.Instance.PlayFabId;

            // Get the Photon authentication token from PlayFab
            PlayFab.ClientModels.GetPhotonAuthenticationTokenRequest request = new PlayFab.ClientModels.GetPhotonAuthenticationTokenRequest()
            {
                PhotonApplicationId = AppId
            };

            PlayFabClientAPI.GetPhotonAuthenticationToken(request, OnPhotonAuthenticationSuccess, OnPhotonConnectionError);
        }

    }


    void OnPhotonAuthenticationSuccess(PlayFab.ClientModels.GetPhotonAuthenticationTokenResult result)
    {
        // Set the Photon authentication token before connecting
        AuthenticationValues _AuthValues = new AuthenticationValues();
        // Custom authentication sends the PlayFab id and the PlayFab-issued token, which PlayFab's
        // Photon integration checks.
        _AuthValues.AuthType = CustomAuthenticationType.Custom;
        _AuthValues.AddAuthParameter("username", playfabManager.Instance.PlayFabId);
        _AuthValues.AddAuthParameter("token", result.PhotonCustomAuthenticationToken);        
        this.AuthValues = _AuthValues;


        
        // Tunes the peer's resend behaviour for reliable commands before connecting.
        this.loadBalancingPeer.QuickResendAttempts = 2;
        this.loadBalancingPeer.SentCountAllowance = 8;
        

        // This subscribes again on each successful token fetch. OnStateChanged only logs.
        OnStateChangeAction += OnStateChanged;
        
        ConnectToRegionMaster("US");
    }

    void Update()
    {
        // Service sends queued commands and dispatches incoming messages, so without it no
        // response or event callback runs.
        Service();

        if (!IsConnectedAndReady)
            return;

        if (State == ClientState.ConnectedToMaster)
        {
            // Back on the master server while still flagged as in a room with no current room, the
            // client rejoins the cached room. joinExistingRoom then moves the state to
            // stateConnectingToRoom, so this check fires only once.
            if (m_RoomState == stateInRoom)
            {
                if (CurrentRoom == null && cachedRoomName != null)
                {
                    m_RoomState = stateNoRoom;
                    joinExistingRoom(cachedRoomName, cachedPlayers);
                }

            }
        }
    }


    /// <summary>
    /// A failed PlayFab token request reports result 3 to any pending join.
    /// </summary>
    void OnPhotonConnectionError(PlayFabError error)
    {
        process_JoinRoomCallback(3);
    }

    // Method called when Photon MatchMaking changes state. Called AFTER OnStatusChanged
    void OnStateChanged(ClientState state)
    {
        Debug.Log("OnStatusChanged: " + state);

        switch (state)
        {

            case ClientState.ConnectedToMaster:
                Debug.Log("this.MasterServerAddress = " + this.MasterServerAddress);
                break;
            case ClientState.Joining:
                break;

            case ClientState.JoinedLobby:
                break;
            case ClientState.Disconnected:
                break;
            default:
                break;
        }

            
    }



    public override void OnStatusChanged(StatusCode statusCode)
    {
        Debug.Log("OnStatusChanged: " + statusCode);
        // The base call runs first so the client state is updated before the pending join is told
        // of a failure.
        base.OnStatusChanged(statusCode);


        switch (statusCode)
        {
            

            case StatusCode.ExceptionOnConnect:
            case StatusCode.Exception:
                Debug.LogWarning("Exception on connection level. Is the server running? Is the address (" + this.MasterServerAddress + ") reachable?");
                process_JoinRoomCallback(3);
                break;
            // A plain Disconnect reports nothing. Only exceptions, timeouts and server-side
            // disconnects report 3.
            case StatusCode.Disconnect:
                break;

            case StatusCode.TimeoutDisconnect:
            case StatusCode.DisconnectByServer:
                process_JoinRoomCallback(3);
                break;
        }
    }

    private bool needGamesList = true;

    public override void OnOperationResponse(OperationResponse operationResponse)
    {
        // The base handling runs first, so CurrentRoom and Server already reflect this response
        // below.
        base.OnOperationResponse(operationResponse);

        Debug.Log("OnOperationResponse: " + operationResponse.ToStringFull());



        switch (operationResponse.OperationCode)
        {

            case OperationCode.WebRpc:

                Debug.Log("WebRpc-Response: " + operationResponse.ToStringFull());
                // Only successful WebRpc replies are passed on.
                if (operationResponse.ReturnCode == 0)
                {
                    OnWebRpcResponse(new WebRpcResponse(operationResponse));
                }
                break;

            case OperationCode.JoinGame:
            case OperationCode.CreateGame:
            {
                // On the game server a join or create reply means the room was entered or refused.
                // On the master server only GameFull is handled.
                if (Server == ServerConnection.GameServer)
                {

                    if (operationResponse.ReturnCode == 0)
                    {

                        Debug.Log("********************************************************");
                        Debug.Log("JOINED EXISTING ROOM");
                        Debug.Log("********************************************************");
                        attemptingJoin = false;
                        

                        // A RefreshRoom join ends here: the state returns to stateNoRoom and the
                        // refresh callback gets 0 once, then it is cleared.
                        if (m_RoomState == stateRefreshingRoom)
                        {
                            m_RoomState = stateNoRoom;

                            



                            if (m_RefreshRoomCallback != null)
                                m_RefreshRoomCallback(0);

                            m_RefreshRoomCallback = null;
                        }
                        else
                        {
                            // Set by a successful JoinRandomGame reply, so this branch runs once,
                            // right after a random match.
                            if (joinForRandomGame)
                            {
                                joinForRandomGame = false;

                                cachedRoom = CurrentRoom;
                                // Closing the room stops Photon from offering it to further
                                // joiners.
                                cachedRoom.IsOpen = false;

                                

                                string facebookID = string.Empty;
                                if (playfabManager.Instance.IsFacebookLogin())
                                    facebookID = facebookManager.Instance.GetFacebookID();

                                // Registers this player with the room through the joinMpGame cloud
                                // script, using the room name and the owner username parsed from
                                // it. The reply continues in cs_cb_JoinRoom or JoinRoomError.
                                var req = new ExecuteCloudScriptRequest { FunctionName = "joinMpGame", FunctionParameter = new
                                {
                                    gameId = m_JoinedRoomName,
                                    name = m_JoinedUsername,
                                    userName = playfabManager.Instance.GetDisplayName(),
                                    pic = playfabManager.Instance.GetProfilePicIndex(),
                                    facebookID = facebookID
                                } };
                                PlayFabClientAPI.ExecuteCloudScript(req, cs_cb_JoinRoom, JoinRoomError, null, null);
                            }
                            else
                            {
                                cachedRoom = CurrentRoom;
                            }
                        }
                    }
                    else if (operationResponse.ReturnCode == ErrorCode.JoinFailedFoundInactiveJoiner)
                    {
                        // The next successful JoinLobby reply then calls OpReJoinRoom with
                        // cachedRoomName.
                        attemptingJoin = true;
                    }

                }
                else
                {
                    // On the master server a full room also ends a pending refresh with 0.
                    if (operationResponse.ReturnCode == ErrorCode.GameFull)
                    {
                        if (m_RefreshRoomCallback != null)
                            m_RefreshRoomCallback(0);

                        m_RefreshRoomCallback = null;

                    }
                }
            }
            break;

            case OperationCode.JoinLobby:
            {
                    if (operationResponse.ReturnCode == 0)
                    {
                        // This flag is set when JoinRandom ran while disconnected. The random join
                        // here passes 0 as the expected max players, while the connected path
                        // passes 2.
                        if (joinRoomOnConnect)
                        {
                            joinRoomOnConnect = false;
                            OpJoinRandomRoom(null, 0, null);
                        }
                        else if (attemptingJoin)
                        {
                            if(cachedRoomName != null)
                                OpReJoinRoom(cachedRoomName);
                        }
                    }
                }
            break;

            // Have we found a room?
            case OperationCode.JoinRandomGame:
             {

                // This code is ignored, so the pending join callback stays unfired.
                if (operationResponse.ReturnCode == ErrorCode.InvalidOperationCode)
                {
                }
                else if (operationResponse.ReturnCode == ErrorCode.NoRandomMatchFound)//no game found
                {
                    process_JoinRoomCallback(0);
                }
                else if(operationResponse.ReturnCode == ErrorCode.Ok)
                {
                    Debug.Log("********************************************************");
                    Debug.Log("Found room: ");
                    string fullRoomID = ((string)operationResponse.Parameters[ParameterCode.RoomName]);

                    //need to extract username - Username_XXX_YYY
                    string firstPart = fullRoomID.Substring(0, fullRoomID.IndexOf('-'));

                    m_JoinedRoomName = fullRoomID;
                    m_JoinedUsername = firstPart;

                    Debug.Log(fullRoomID);
                    Debug.Log(firstPart);


                    Debug.Log("********************************************************");
                    // The game-server JoinGame reply that follows relies on joinForRandomGame to
                    // start the joinMpGame call.
                    m_RoomState = stateInRoom;
                    joinForRandomGame = true;
                }
                else
                {

                    process_JoinRoomCallback(0);
                }

                }

            break;

        }
    }


    public string GetJoinedRoomName()
    {
        return m_JoinedRoomName;
    }


    /// <summary>
    /// Events are only logged. None of the cases changes any state.
    /// </summary>
    public override void OnEvent(EventData photonEvent)
    {
        base.OnEvent(photonEvent);



        Debug.Log("********************************************************");
        Debug.Log("EVENT RECIEVED: " + photonEvent.ToString());

        switch (photonEvent.Code)
        {
            case EvPlayerJoinedGame: /*player joined*/
                break;
            case EvPlayerWonRound: /*player won round*/
                break;
            case EvPlayerLostRound: /*player lost round*/
                break;
            case EventCode.Join:
                Debug.Log("PLAYER JOINED");
                break;

        }

        Debug.Log("********************************************************");
    }





    public bool Connected()
    {
        return this.IsConnectedAndReady;
    }



    public void ClearRoomStore()
    {
        m_RoomStore.Clear();
    }



    /// <summary>
    /// Splits the name at the first '-' and the first '_'. For "alice-1234_bob" the fields are
    /// username "alice", playID "1234" and roomID "bob". AddRoom then takes them as owner "alice",
    /// room id "1234" and player "bob". A '_' before the first '-', or either one missing, makes
    /// Substring throw.
    /// </summary>
    public void AddPhotonRoom(string roomName, string roomState)
    {
        //need to extract username - Username_XXX_YYY
        int dashIndex = roomName.IndexOf('-');
        int underscoreIndex = roomName.IndexOf('_');

        string username = roomName.Substring(0, dashIndex);
        string playID = roomName.Substring(dashIndex + 1, underscoreIndex - username.Length - 1);
        string roomID = roomName.Substring(underscoreIndex + 1, roomName.Length - username.Length - playID.Length - 2);

        m_RoomStore.AddRoom(roomName, roomState, username, playID, roomID);
    }


    public void AddRoomsToSaveData()
    {
        m_RoomStore.AddRoomsToSaveData();
    }
    
    /// <summary>
    /// Failed replies are logged and dropped. The GetMultiplayerGameData branch does nothing.
    /// </summary>
    void OnWebRpcResponse(WebRpcResponse response)
    {
        Debug.Log(response.ToStringFull());
        if (response.ReturnCode != 0)
        {
            Debug.Log(response.ToStringFull());
            return;
        }

        if (response.Name.Equals("GetMultiplayerGameData"))
        {
        }


    }

    /// <summary>
    /// Holds one of the four state constants below.
    /// </summary>
    int m_RoomState;

    public const byte stateNoRoom = 0;
    public const byte stateConnectingToRoom = 1;
    public const byte stateInRoom = 2;
    public const byte stateRefreshingRoom = 3;


    bool joinForRandomGame;

    

    /// <summary>
    /// Creates no Photon room. It sends the generated name and the profile to the
    /// CreateRandomRoomData cloud script and returns the name, and the results go to the caller's
    /// callbacks. playerId is set only in ConnectPhoton's token branch.
    /// </summary>
    public string CreateTurnbasedRoom(string seed, string myName, int myProfilePic, Action<PlayFab.ClientModels.ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
    {
        // Room name is playerId, a random four-digit number, and the seed, e.g. "P1-0042-seed".
        string roomString = playerId + "-" + UnityEngine.Random.Range(0, 10000).ToString("D4") + "-" + seed;


        Debug.Log("CreateTurnbasedRoom() will create: " + roomString);

        m_RoomState = stateConnectingToRoom;

        string facebookID = string.Empty;
        if (playfabManager.Instance.IsFacebookLogin())
            facebookID = facebookManager.Instance.GetFacebookID();

        var request = new ExecuteCloudScriptRequest { FunctionName = "CreateRandomRoomData", FunctionParameter = new { gameId = roomString, name = myName, pic = myProfilePic, facebookID = facebookID } };
        PlayFabClientAPI.ExecuteCloudScript(request, resultCallback, errorCallback, null);

        return roomString;

    }

    public void OpenTurnbasedRoom(string roomName)
    {

        // The Photon room name is playerId, a '-', and whatever name is passed in.
        roomName = playerId + "-" + roomName;    
            OpCreateRoom(roomName, GetStandardRoomOptions(), new TypedLobby(string.Empty, LobbyType.AsyncRandomLobby), null);
        
    }




    public void cs_cb_JoinRoom(PlayFab.ClientModels.ExecuteCloudScriptResult result)
    {
        

        Debug.Log("Successfully got game details");
        // The untyped FunctionResult is serialised and read back to get a typed JoinMPGameResult.
        var strFunctionResult = JsonWrapper.SerializeObject(result.FunctionResult);
        var joinMPGameResult = JsonWrapper.DeserializeObject<JoinMPGameResult>(strFunctionResult);
        // If the game was deleted, a fresh random join starts with the same pending callback,
        // which has not fired yet.
        if(joinMPGameResult != null && joinMPGameResult.error == "game deleted")
        {
            m_RoomState = stateNoRoom;
            JoinRandom(m_joinRoomCallback);
        }
        else
        {
            playfabManager.Instance.GetMultiplayerData(GetMultiplayerDataCallback, false);
        }
        
    }

    public void GetMultiplayerDataCallback(bool result)
    {
        // Maps the data-fetch outcome to 1 for success and 2 for failure.
        process_JoinRoomCallback(result ? 1 : 2);
    }

    public void JoinRoomError(PlayFabError error)
    {
        process_JoinRoomCallback(2);
    }


    public void process_JoinRoomCallback(int result)
    {
        // The callback is cleared after it runs, so a later error on the same join reports
        // nothing.
        if (m_joinRoomCallback != null)
        {
            m_joinRoomCallback(result);
            m_joinRoomCallback = null;
        }
    }




    public void JoinRandom(System.Action<int> joinCallback)
    {
        // This replaces any callback that is still pending.
        m_joinRoomCallback = joinCallback;

        // Set only when not yet connected: the lobby join that follows the connection starts the
        // random join. When connected, the random join starts at once below.
        joinRoomOnConnect = !this.Connected();

        if (!this.Connected())
        {
            ConnectPhoton();
        }
        else
        {
            this.OpJoinRandomRoom(null, 2, null);
        }
    }

    public bool HasMPGames()
    {
        if (m_RoomStore.GetNumRooms() > 0)
            return true;
        return false;
    }

    public photonRoomStore getRoomStore()
    {
        return m_RoomStore;
    }


    





    private bool joinRoomOnConnect;

    string playerId;


    //join existing room

    public void RefreshRoom(string roomId, Action<int> resultCallback, Action<PlayFabError> errorCallback)
    {
        // Returns at once, and never calls the callback, when the client is already in that room.
        // Otherwise the result arrives through OnOperationResponse: a successful game-server join,
        // or a GameFull reply on the master server, calls it with 0.
        if (CurrentRoom != null)
            if (CurrentRoom.Name == roomId)
                return;

        m_RoomState = stateRefreshingRoom;

        attemptingJoin = true;
        cachedRoomName = roomId;
        m_RefreshRoomCallback = resultCallback;
        this.OpJoinOrCreateRoom(roomId, GetStandardRoomOptions(), new TypedLobby(string.Empty, LobbyType.AsyncRandomLobby), null);
    }

    Action<int> m_RefreshRoomCallback;

    public void playerLostCB(ExecuteCloudScriptResult value)
    {
        for (var i = 0; i < value.Logs.Count; i++)
        {
            Debug.Log(value.Logs[i].Message);
        }

        // Writes the cloud script's logs, then raises EvPlayerJoinedGame reliably to the room with
        // default options.
        this.OpRaiseEvent(EvPlayerJoinedGame, new ExitGames.Client.Photon.Hashtable { { "eventType", "playerJoinedGame" } }, true, RaiseEventOptions.Default);
    }

    public void RefreshGameList()
    {
        RaiseEventOptions options = new RaiseEventOptions();

        Debug.Log("Player Won Event");
    }





    string[] cachedPlayers;




    private string m_JoinedRoomName;
    private string m_JoinedUsername;

    static string[] RoomPropsInLobby = { "t#" };

    protected internal string[] playerProps = { "skill", "rank", "guild" };
    protected internal string[] roomProps = { "map", "skill", "mode" };









    /// <summary>
    /// The room id and expected users are cached so Update can rejoin after falling back to the
    /// master server. The expected users are passed to Photon, which reserves slots for them.
    /// </summary>
    public void joinExistingRoom(string roomId, string[] expectedUsers)
    {
        if (CurrentRoom != null)
            if (CurrentRoom.Name == roomId)
                return;

        cachedPlayers = expectedUsers;
        cachedRoomName = roomId;


        m_RoomState = stateConnectingToRoom;
        

        this.OpJoinOrCreateRoom(roomId, GetStandardRoomOptions(), new TypedLobby(string.Empty, LobbyType.AsyncRandomLobby), expectedUsers);
    }



    
    private Room cachedRoom;
    private string cachedRoomName;
    private bool attemptingJoin;



    


    /// <summary>
    /// EmptyRoomTtl is in milliseconds, so 300000 keeps an empty room for 5 minutes. A PlayerTtl of
    /// int.MaxValue ms is about 24.8 days. CheckUserOnJoin makes Photon identify players by user
    /// id.
    /// </summary>
    public RoomOptions GetStandardRoomOptions()
    {
        RoomOptions roomOptions = new RoomOptions()
        {

            MaxPlayers = MaxPlayers,
            EmptyRoomTtl = 300000,
            PlayerTtl = int.MaxValue,
            CheckUserOnJoin = true
        };

        return roomOptions;
    }
}

/// <summary>
/// One player's results for three rounds. -1 in a lives slot marks a round with no result yet.
/// </summary>
public class playerResults
{
    public string m_DataKey;
    public string m_PlayerName;
    public string m_PlayerID;
    public string m_iPlayerPic;
    public int[] m_iLivesBonus;
    public int[] m_iTimeBonus;

    public playerResults()
    {
        m_iLivesBonus = new int[3];
        m_iLivesBonus[0] = -1;
        m_iLivesBonus[1] = -1;
        m_iLivesBonus[2] = -1;

        m_iTimeBonus = new int[3];
        m_iTimeBonus[0] = -1;
        m_iTimeBonus[1] = -1;
        m_iTimeBonus[2] = -1;
    }
}

/// <summary>
/// One turn-based game with two player slots. Slot 0 is the owner and slot 1 is the other player,
/// chosen by comparing the record's player id with the owner id.
/// </summary>
public class photonRoom
{
    /// <summary>
    /// Filled by JsonUtility through field names. All values but timestamp are strings that
    /// ParseData turns into numbers or compares with "1".
    /// </summary>
    public class MPGameData
    {
        public string v;
        public string tb1;
        public string tb2;
        public string tb3;
        public string lb1;
        public string lb2;
        public string lb3;
        public string isChallenge;
        public string playerName;
        public string pic;
        public string challengeDeclined;
        public string otherPlayerForfeited;
        public string facebookID;
        public int timestamp;
    }

    public string m_RoomID;

    public string m_GameOwnerID;
    public playerResults[] m_PlayerResults;
    public string[] m_PlayerNames;
    public string[] m_PlayerIDs;
    public string[] m_FacebookIDs;
    public int[] m_PlayerPics;

    public bool m_bOldData;

    public bool m_bGameForfeited;

    public bool m_bFriendChallenge;
    public int m_iChallengeAccepted;

    public int m_timeStamp;

    public bool m_bOpponentForfeited;

    public photonRoom(string dataKey, string data, string ownerID, string roomID, string playerID)
    {
        m_PlayerResults = new playerResults[2];
        m_PlayerResults[0] = new playerResults();
        m_PlayerResults[1] = new playerResults();
        m_iChallengeAccepted = -1;
        m_PlayerNames = new string[2];
        m_PlayerIDs = new string[2];
        m_FacebookIDs = new string[2];
        m_PlayerPics = new int[2];

        m_GameOwnerID = ownerID;
        m_RoomID = roomID;


        MPGameData data2 = JsonUtility.FromJson<MPGameData>(data);
        ParseData( data2, playerID, dataKey);
        
    }
    /// <summary>
    /// Parsing v throws when it is missing or not numeric. For owner "alice" and player "bob" the
    /// record fills slot 1, and a slot not yet filled gets the name "Opponent".
    /// </summary>
    public void ParseData(MPGameData data, string playerID, string dataKey)
    {
        m_bOldData = false;

        
        
        int idx = int.Parse(data.v);
        if(idx<3)
        {
            m_bOldData = true;
            return;
        }

        playerResults pRes = m_PlayerResults[0];
        if(m_GameOwnerID != playerID)
        {
            pRes = m_PlayerResults[1];


            m_PlayerNames[1] = data.playerName;

            m_PlayerIDs[1] = playerID;



            if (data.pic != null)
                m_PlayerPics[1] = int.Parse(data.pic);


            m_FacebookIDs[1] = data.facebookID;


        }
        else
        {
            m_PlayerNames[0] = data.playerName;

            m_PlayerIDs[0] = playerID;

            if (data.pic != null)
                m_PlayerPics[0] = int.Parse(data.pic);

            m_FacebookIDs[0] = data.facebookID;

        }

        if (m_PlayerNames[0] == null)
            m_PlayerNames[0] = "Opponent";

        if (m_PlayerNames[1] == null)
            m_PlayerNames[1] = "Opponent";


        pRes.m_DataKey = dataKey;
        // A declined challenge returns before any bonuses are read, so that slot's rounds stay
        // unfinished.
        if(data.challengeDeclined == "1")
        {
            m_bFriendChallenge  = true;
            m_iChallengeAccepted = 0;
            return;
        }

        // A forfeit also returns early, leaving the bonuses and the timestamp as they were.
        if(data.otherPlayerForfeited == "1")
        {
            m_bOpponentForfeited = true;
            return;
        }

        pRes.m_iLivesBonus[0] = int.Parse(data.lb1);
        pRes.m_iLivesBonus[1] = int.Parse(data.lb2);
        pRes.m_iLivesBonus[2] = int.Parse(data.lb3);
        pRes.m_iTimeBonus[0] = int.Parse(data.tb1);
        pRes.m_iTimeBonus[1] = int.Parse(data.tb2);
        pRes.m_iTimeBonus[2] = int.Parse(data.tb3);
        m_timeStamp = data.timestamp;

        if (data.isChallenge == "1")
            m_bFriendChallenge = true;

    }


    public void JoinRoom()
    {
    }


    public string GetRoomID()
    {
        return m_RoomID;
    }

    public void AddPlayerData(string dataKey, string data, string ownerID, string roomID, string playerID)
    {
       

        MPGameData data2 = JsonUtility.FromJson<MPGameData>(data);




        // The ownerID and roomID passed here are ignored, so the owner set by the first record
        // decides the slot.
        ParseData( data2, playerID, dataKey);
    }


    public void SaveProgress()
    {

    }

    public bool IsPlayerTurn()
    {
        return false;
    }

    public bool HasGameBeenWon()
    {
        return false;
    }

    /// <summary>
    /// Returns -1 when the round is unfinished, 1 or 2 for the slot with more points, and 0 for a
    /// tie. Points are lives plus time, and a negative lives value scores 0. For example, lives 2
    /// and time 30 give 32, which beats lives 3 and time 25 at 28, so the result is 1. roundNumber
    /// must be 0 to 2.
    /// </summary>
    public int WhoWonRound(int roundNumber)
    {



        if (!RoundFinished(roundNumber))
            return -1;

        int p1Points = m_PlayerResults[0].m_iLivesBonus[roundNumber] + m_PlayerResults[0].m_iTimeBonus[roundNumber];
        if (m_PlayerResults[0].m_iLivesBonus[roundNumber] < 0)
            p1Points = 0;

        int p2Points = m_PlayerResults[1].m_iLivesBonus[roundNumber] + m_PlayerResults[1].m_iTimeBonus[roundNumber];
        if (m_PlayerResults[1].m_iLivesBonus[roundNumber] < 0)
            p2Points = 0;

        if (p1Points > p2Points)
            return 1;
        if (p2Points > p1Points)
            return 2;

        return 0;
        
    }

    /// <summary>
    /// A round counts as finished when neither slot still holds -1 for lives. Time bonuses are not
    /// checked.
    /// </summary>
    public bool RoundFinished(int roundNumber)
    {

        if (m_PlayerResults[0].m_iLivesBonus[roundNumber] == -1)
            return false;

        if (m_PlayerResults[1].m_iLivesBonus[roundNumber] == -1)
            return false;

        return true;
    }
}
