/*
 * Keeps the player's wallet (credits and hints), the purchase flag, the rate-app prompt state and
 * two pack-ownership flags. They are stored as an eight-int PlayerPrefs array and exchanged with
 * the server as a comma-separated string. Each change sets dirty and saves. Credit changes are
 * also pushed to BankService under "credits", and AddCredits and UseCredits trigger an immediate
 * saveDataManager save. Load converts older layouts, RestoreData replaces local values from the
 * server string, and CreditCheck adopts the server's credit count.
 */
using UnityEngine;
using TMPro;
using CoreFramework;

public class playerData
{
    public const int PLAYER_DATA_VERSION = 3;
    public const string DATA_KEY = "SG_PlayerData";

    private int versionNumber;
    private int dirty;
    private int credits;
    private int hints;
    private int has_purchased;
    private int rate_app_state;

    private int cachedCredits;

    /// <summary>
    /// Index 0 and 1 are the only packs; SetPackPurchased and IsPackPurchased take the pack number
    /// as the index.
    /// </summary>
    private int[] purchasedPacks = new int[2];

    public playerData()
    {
        
    }

    public void Reset()
    {
        versionNumber = PLAYER_DATA_VERSION;

        credits = 50;
        hints = 11;
        dirty = 1;

        has_purchased = 0;

        rate_app_state = 3;

        cachedCredits = 0;

        purchasedPacks[0] = 0;
        purchasedPacks[1] = 0;
    }

    /// <summary>
    /// Raises credits and hints to their floors of 50 and 11 but does not lower larger values; for
    /// example, 20 credits become 50 and 80 stay 80.
    /// </summary>
    public void ResetGame()
    {
        //any time we go to a menu we ensure the player has min credits
        
        if(credits < 50)
        {
            credits = 50;
        }

        if (hints < 11)
        {
            hints = 11;
        }

        dirty = 1;
    }

    /// <summary>
    /// A new day raises hints to at least 3 and grants 5 credits through AddCredits, which already
    /// saves and updates the bank.
    /// </summary>
    public void SetNewDay()
    {
        if(hints < 3)
        {
            hints = 3;
        }

        AddCredits(5);

        dirty = 1;
        Save();
    }

    public void MakeDirty()
    {
        dirty = 1;
        Save();
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey(DATA_KEY) == true)
        {

            int[] loadData = PlayerPrefsX.GetIntArray(DATA_KEY);
            versionNumber = loadData[0];

            // Versions 1 and 2 have no pack slots, and version 1 has no rate state either, so
            // those fields keep their values from before the load, which are the Reset defaults
            // when Reset ran first.
            if (versionNumber < PLAYER_DATA_VERSION)
            {
                //convert data then Save();
                if (versionNumber == 1)
                {
                    credits = loadData[2];
                    hints = loadData[3];
                    has_purchased = loadData[4];
                }
                else if(versionNumber == 2)
                {
                    credits = loadData[2];
                    hints = loadData[3];
                    has_purchased = loadData[4];
                    rate_app_state = loadData[5];
                }

                dirty = 1;
                Save();

                // The bank balance is set on both load paths, so it matches the loaded credits.
                GlobalDirector.Service<BankService>().SetBalance("credits", credits);
                return;
            }

            dirty = loadData[1];

            credits = loadData[2];
            hints = loadData[3];

            has_purchased = loadData[4];

            rate_app_state = loadData[5];

            purchasedPacks[0] = loadData[6];
            purchasedPacks[1] = loadData[7];

            GlobalDirector.Service<BankService>().SetBalance("credits", credits);
        }
        else
        {
            Save();
        }
    }

    public void Save()
    {
        // Layout: 0 version, 1 dirty, 2 credits, 3 hints, 4 purchase flag, 5 rate state, 6 and 7
        // pack flags.
        int[] saveData = new int[8];
        saveData[0] = versionNumber = PLAYER_DATA_VERSION;

        saveData[1] = dirty;

        saveData[2] = credits;
        saveData[3] = hints;

        saveData[4] = has_purchased;

        saveData[5] = rate_app_state;

        saveData[6] = purchasedPacks[0];
        saveData[7] = purchasedPacks[1];

        PlayerPrefsX.SetIntArray(DATA_KEY, saveData);

        PlayerPrefs.Save();
    }

    public void SetPackPurchased(int gamePack)
    {
        purchasedPacks[gamePack] = 1;
        MakeDirty();
    }

    public bool IsPackPurchased(int gamePack)
    {
        return purchasedPacks[gamePack] == 1;
    }

    #region CURRENCY_AND_HINTS
    public int GetCredits()
    {
        return credits;
    }

    public void AddCredits(int numCredits)
    {
        Debug.Log("Add Credits - " + numCredits.ToString());
        credits += numCredits;
        dirty = 1;

        Save();

        GlobalDirector.Service<BankService>().SetBalance("credits", credits);
        saveDataManager.Instance.SaveNow();
    }

    public bool UseCredits(int numCredits)
    {
        // The spend is refused with no change when credits are short; an exact balance is allowed.
        // For example, 30 credits with a cost of 50 returns false, and a cost of 30 leaves 0.
        if(credits < numCredits)
        {
            return false;
        }

            credits -= numCredits;
            dirty = 1;

            Save();

        GlobalDirector.Service<BankService>().SetBalance("credits", credits);
        saveDataManager.Instance.SaveNow();

        return true;
    }


    public int GetHints()
    {
        return hints;
    }

    /// <summary>
    /// Hints change only locally: no bank update and no immediate saveDataManager save.
    /// </summary>
    public void AddHints(int numHints)
    {
        hints += numHints;
        dirty = 1;

        Save();
    }

    public void UseHint()
    {
        hints -= 1;
        dirty = 1;

        Save();
    }
    #endregion

    #region SERVER_SYNC
    public bool IsDirty()
    {
        if (dirty == 1)
        {
            return true;
        }

        return false;
    }

    public string GetAsServerValue()
    {
        if (dirty == 1)
        {
            // Sends fields in the order RestoreData reads them, without the dirty flag; Reset
            // values give "3,50,11,0,3,0,0".
            string sData = versionNumber + "," + credits + "," + hints + "," + has_purchased + "," + rate_app_state + "," + purchasedPacks[0] + "," + purchasedPacks[1];
            return sData;
        }

        return null;
    }

    public void SetSaveToServer()
    {
        dirty = 0;
        Save();
    }

    public void RestoreData(string serverData)
    {
        // Each call consumes the next comma-separated value from serverData, so the reads must
        // keep the GetAsServerValue order.
        versionNumber = helper.GetCommaSeperatedValue(ref serverData, ",");

        credits = helper.GetCommaSeperatedValue(ref serverData, ",");
        hints = helper.GetCommaSeperatedValue(ref serverData, ",");

        has_purchased = helper.GetCommaSeperatedValue(ref serverData, ",");

        rate_app_state = helper.GetCommaSeperatedValue(ref serverData, ",");

        // Pack flags are read only from data of version 3 or later; older server strings leave
        // them unchanged.
        if (versionNumber >= 3)
        {
            purchasedPacks[0] = helper.GetCommaSeperatedValue(ref serverData, ",");
            purchasedPacks[1] = helper.GetCommaSeperatedValue(ref serverData, ",");
        }

        Save();
    }

    public void CreditCheck(string serverData)
    {
        versionNumber = helper.GetCommaSeperatedValue(ref serverData, ",");

        int newCredits = helper.GetCommaSeperatedValue(ref serverData, ",");

        // The server's purchase flag is taken only when there are no unsent local changes and no
        // local purchase; the hints field before it is read and discarded.
        if (dirty != 1 && has_purchased == 0)
        {
            //if we dont have any local data and the server has some for us just take it
            helper.GetCommaSeperatedValue(ref serverData, ",");
            has_purchased = helper.GetCommaSeperatedValue(ref serverData, ",");
        }

        // Differing server credits replace local ones and mark the data dirty, which does not
        // update BankService.
        if (newCredits != credits)
        {
            credits = newCredits;
            dirty = 1;
            Save();
        }
    }
    #endregion

    public bool SetHasPurchased()
    {
        if(has_purchased == 0)
        {
            has_purchased = 1;
            dirty = 1;
            Save();

            return true;
        }

        return false;
    }

    public bool HasPurchased()
    {
        if(has_purchased == 1)
        {
            return true;
        }

        return false;
    }

    public int GetRateState()
    {
        return rate_app_state;
    }

    /// <summary>
    /// The rate state steps by 3 from its start of 3 (3, 6, 9), and DisableRateApp parks it at -1.
    /// </summary>
    public void SetNextRateState()
    {
        rate_app_state += 3;
        dirty = 1;
        Save();
    }

    public void DisableRateApp()
    {
        rate_app_state = -1;
        dirty = 1;
        Save();
    }

}
