/*
 * Tracks every local multiplayer match and polls the server for their changes. Load builds the
 * match list from up to 256 PlayerPrefs slots, and every other method assumes it has run. Update
 * is a per-frame loop: once the login service reports a connection and the timer runs out, it
 * removes finished games, waits on busy ones and lets each game upload. Only then does it request
 * fresh server data. The fetch callback reopens polling and raises matchUpdated, which stays set
 * until SetMatchUpdated clears it. Several calls zero the timer so the next Update syncs at once.
 */
using FrameworkOverlay;
using System.Collections.Generic;
using TMPro;
using Trivialist;
using UnityEngine;

public class multiplayerData
{
    public const int LEVEL_DATA_VERSION = 1;
    public const string DATA_KEY = "MulitPlayer_LevelData_V002_";

    private int versionNumber;
    private int dirty;

    private List<multiplayerGameData> m_MultiplayerData;

    /// <summary>
    /// Seconds until the next poll; setting it to zero makes the next connected Update run a poll
    /// cycle.
    /// </summary>
    private float updateTimer = 1.0f;

    private multiplayerGameData m_currentMPGame;

    /// <summary>
    /// False while a server fetch is in flight, which blocks further polls until mpDataResult or
    /// SetHasLatestData sets it back.
    /// </summary>
    private bool latestData = true;
    private bool matchUpdated = false;
    private bool stopUpdates = false;

    private LoginService m_loginService;
    private PushService m_pushService;

    public multiplayerData()
    {
        
    }

    public void Update()
    {
        if (stopUpdates)
        {
            return;
        }

        if (m_loginService == null)
        {
            m_loginService = CoreFramework.GlobalDirector.Service<LoginService>();
        }

        // No polling happens until a login service exists and is connected; the service lookup is
        // retried every frame until then.
        if (m_loginService == null || !m_loginService.IsConnected())
        {
            return;
        }

        // The push callback is registered once, when the service is first fetched.
        if (m_pushService == null)
        {
            m_pushService = CoreFramework.GlobalDirector.Service<PushService>();
            m_pushService.CallWhenPushReceived(PushReceived);
        }

        updateTimer -= Time.deltaTime;
        if (updateTimer <= 0.0f)
        {
            // The timer is left expired, so the check repeats every frame until the pending fetch
            // returns.
            if (!latestData)
            {
                return;
            }

            //delete any that are done
            for (int i = 0; i < m_MultiplayerData.Count; i++)
            {
                if (m_MultiplayerData[i] != null && m_MultiplayerData[i].IsEmpty() == false)
                {
                    if (m_MultiplayerData[i].ShouldDelete())
                    {
                        // Removes a single finished game per frame and returns, which avoids
                        // skipping the entry that shifts into the removed index.
                        m_MultiplayerData.RemoveAt(i);
                        return;
                    }
                }
            }

            //lock in for upload if count down timers have finished
            for (int i = 0; i < m_MultiplayerData.Count; i++)
            {
                if (m_MultiplayerData[i] != null && !m_MultiplayerData[i].IsEmpty())
                {
                    // Any busy game holds back the whole cycle, including the server fetch.
                    if (m_MultiplayerData[i].Busy())
                    {
                        return;
                    }
                }
            }

            //check to see if we need to upload
            for(int i = 0; i < m_MultiplayerData.Count; i++)
            {
                if(m_MultiplayerData[i] != null && m_MultiplayerData[i].IsEmpty() == false)
                {
                    // A game whose Update returns true ends this cycle before the fetch, so
                    // uploads go out before new data is requested.
                    if(m_MultiplayerData[i].Update())
                    {
                        return;
                    }
                }
            }

            latestData = false;
            playfabManager.Instance.GetMultiplayerData(mpDataResult, false);
            // The next poll interval comes from the settings service.
            updateTimer = CoreFramework.GlobalDirector.Service<TrivialistSettingsService>().m_multiplayerPollTimer;
        }

    }

    private void PushReceived(Dictionary<string, string> data)
    {
        // A push notification forces a poll on the next connected Update.
        updateTimer = 0;
        m_pushService.ClearNotification();
    }

    public void Upload()
    {
        updateTimer = 0.0f;
    }

    public void StopUpdates(bool stop)
    {
        stopUpdates = stop;
    }

    public void Delete()
    {
        for(int i = 0; i < m_MultiplayerData.Count;i++)
        {
            if (m_MultiplayerData[i] != null && m_MultiplayerData[i].IsEmpty() == false)
            {
                m_MultiplayerData[i].ForfeitGame();
            }
        }
    }

    public void mpDataResult(bool success)
    {
        // Polling resumes whatever the value of success, and matchUpdated is only ever raised
        // here, not cleared.
        latestData = true;
        for (int i = 0; i < m_MultiplayerData.Count; i++)
        {
            if (m_MultiplayerData[i].HasDataUpdated())
            {
                matchUpdated = true;
            }
        }
    }

    public void ResetTimer()
    {
        updateTimer = 0.0f;
    }

    public void Load()
    {
        m_MultiplayerData = new List<multiplayerGameData>();

        // Slots are probed by suffix 0 to 255; missing keys are skipped, and old-version entries
        // are removed from storage instead of loaded.
        for(int i = 0; i < 256; i++)
        {
            if (PlayerPrefs.HasKey(DATA_KEY+ i) == true)
            {
                multiplayerGameData newData = new multiplayerGameData();
                newData.Reset();

                newData.Load(DATA_KEY + i);

                if (!newData.IsOldVersion())
                {
                    m_MultiplayerData.Add(newData);
                }
                else
                {
                    newData.Delete();
                }
            }
        }
    }

    public void AddRoom(photonRoom room)
    {
        for(int i = 0; i < m_MultiplayerData.Count; i++)
        {
            // A room already tracked is passed to its game with false; an unknown room gets a new
            // entry set up with true.
            if(m_MultiplayerData[i].HasPhotonRoomID(room.GetRoomID()))
            {
                m_MultiplayerData[i].SetRoom(room, false);
                return;
            }
        }

        multiplayerGameData newData = new multiplayerGameData();
        newData.Reset();
        newData.SetRoom(room, true);

        m_MultiplayerData.Add(newData);
    }

    public int GetNumGames()
    {
        int numGames = 0;
        for(int i = 0; i < m_MultiplayerData.Count; i++)
        {
            if(m_MultiplayerData[i].IsEmpty() == false && !m_MultiplayerData[i].IsDeleting())
            {
                numGames++;
            }
        }
        return numGames;
    }

    /// <summary>
    /// Indexes only games that are non-empty and not deleting, the same filter as GetNumGames. For
    /// example, with [empty, A, deleting B, C], GetGame(1) returns C, and any index past the count
    /// returns null.
    /// </summary>
    public multiplayerGameData GetGame(int gameIndex)
    {
        int counter = 0;
        for (int i = 0; i < m_MultiplayerData.Count; i++)
        {
            if (m_MultiplayerData[i].IsEmpty() == false && !m_MultiplayerData[i].IsDeleting())
            {
                if(counter == gameIndex)
                {
                    return m_MultiplayerData[i];
                }
                counter++;
            }
        }
        return null;
    }

    public void SetCurrentMPGame(multiplayerGameData game)
    {
        m_currentMPGame = game;
    }

    /// <summary>
    /// Needs SetCurrentMPGame or GetCurrentGame first, since it uses m_currentMPGame directly; the
    /// timer reset syncs the result on the next connected frame.
    /// </summary>
    public void LoseMPGame(int loseState)
    {
        m_currentMPGame.Lose(loseState);
        ResetTimer();
    }

    public void WinMPGame(int timeBonus, int livesBonus)
    {
        m_currentMPGame.Win(timeBonus, livesBonus);
        ResetTimer();
    }

    public multiplayerGameData GetCurrentGame()
    {
        if(m_currentMPGame == null)
        {
            // With no current game chosen, the first list entry becomes current.
            m_currentMPGame = m_MultiplayerData[0];
        }
        return m_currentMPGame;
    }

    public multiplayerGameData CreateNewGame()
    {
        multiplayerGameData newData = new multiplayerGameData();

        newData.CreateNew();

        m_MultiplayerData.Add(newData);

        return newData;
    }

    public void IncrementRound()
    {
        m_currentMPGame.IncrementRound();
        ResetTimer();
    }

    public multiplayerGameData CreateNewFriendGame(ProfileData friendProfile)
    {
        multiplayerGameData newData = new multiplayerGameData();

        newData.CreateNewFriend(friendProfile);

        m_MultiplayerData.Add(newData);

        return newData;
    }

    public bool HasLatestData()
    {
        return latestData;
    }

    public void SetHasLatestData()
    {
        latestData = true;
        for (int i = 0; i < m_MultiplayerData.Count; i++)
        {
            if (m_MultiplayerData[i].HasDataUpdated())
            {
                matchUpdated = true;
            }
        }
    }

    public bool HasMatchUpdated()
    {
        return matchUpdated;
    }

    public void SetMatchUpdated(bool updated)
    {
        matchUpdated = updated;
    }

    public bool HasNewFriendChallenge()
    {
        bool foundFC = false;
        // Scans every game and reports true if any one has a new friend challenge.
        for(int i = 0; i < m_MultiplayerData.Count; i++)
        {
            if (m_MultiplayerData[i].HasNewFriendChallenge())
            {
                foundFC = true;
            }
        }

        return foundFC;
    }

    public multiplayerGameData GetGameByRoomID(string roomID)
    {
        for(int i = 0; i < m_MultiplayerData.Count; i++)
        {
            // Matches on the full room ID string; null means no tracked game has that room.
            if(m_MultiplayerData[i].GetFullPhotonRoomID() == roomID)
            {
                return m_MultiplayerData[i];
            }
        }
        return null;
    }

    public bool HasPlayableGames()
    {
        for(int i = 0; i < m_MultiplayerData.Count; i++)
        {
            if (m_MultiplayerData[i].IsPlayable())
            {
                return true;
            }
        }
        return false;
    }
}
