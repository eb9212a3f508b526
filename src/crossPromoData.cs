/*
 * Keeps a small set of cross-promotion flags: an install flag and four per-level completion flags.
 * They are stored locally as a seven-int array under one PlayerPrefs key and exported for the
 * server as a bit-packed string. Reset must run before Load, because only Reset allocates
 * finished_level and Load writes into it. Each change sets dirty and saves at once.
 * SetSaveToServer clears dirty after an upload, so GetAsServerValue returns null until the next
 * change.
 */
using UnityEngine;
using TMPro;

public class crossPromoData
{
    public const int DATA_VERSION = 1;
    public const string DATA_KEY = "SG_CrossPromoData";

    private int versionNumber;
    /// <summary>
    /// Held as 1 or 0 rather than bool so it fits the int array; 1 means local changes have not yet
    /// been sent to the server.
    /// </summary>
    private int dirty;
    private int has_installed;
    private int[] finished_level;

    public crossPromoData()
    {
        
    }

    public void Reset()
    {
        versionNumber = DATA_VERSION;

        dirty = 1;

        has_installed = 0;

        finished_level = new int[4];
        for (int i = 0; i < 4; i++)
        {
            finished_level[i] = 0;
        }
    }

    public void Load()
    {
        // With no stored key, the Reset values are written out as the first save.
        if (PlayerPrefs.HasKey(DATA_KEY) == true)
        {

            int[] loadData = PlayerPrefsX.GetIntArray(DATA_KEY);
            versionNumber = loadData[0];

            // Stored data older than the current version is converted, marked dirty and saved at
            // once, so it is rewritten in the current layout before returning.
            if (versionNumber < DATA_VERSION)
            {
                //convert data then Save();
                if (versionNumber == 1)
                {
                    has_installed = loadData[2];

                    finished_level[0] = loadData[3];
                    finished_level[1] = loadData[4];
                    finished_level[2] = loadData[5];
                    finished_level[3] = loadData[6];
                }
                else if (versionNumber == 2)
                {

                }

                dirty = 1;
                Save();

                return;
            }

            dirty = loadData[1];

            has_installed = loadData[2];

            finished_level[0] = loadData[3];
            finished_level[1] = loadData[4];
            finished_level[2] = loadData[5];
            finished_level[3] = loadData[6];

        }
        else
        {
            Save();
        }
    }

    public void Save()
    {
        int[] saveData = new int[7];
        // Stamps the current version on both the saved data and the in-memory field, so later
        // reads see converted data as current.
        saveData[0] = versionNumber = DATA_VERSION;
        saveData[1] = dirty;
        saveData[2] = has_installed;

        saveData[3] = finished_level[0];
        saveData[4] = finished_level[1];
        saveData[5] = finished_level[2];
        saveData[6] = finished_level[3];

        PlayerPrefsX.SetIntArray(DATA_KEY, saveData);

        PlayerPrefs.Save();
    }

    public string GetAsServerValue()
    {
        if (dirty == 1)
        {
            bitset bsExtra = new bitset();
            // Each flag is written as a single bit at positions 0 to 4; for example, installed
            // with only level 0 done sets the two lowest bits.
            bsExtra.SetBits((uint)has_installed, 0, 1);

            bsExtra.SetBits((uint)finished_level[0], 1, 1);
            bsExtra.SetBits((uint)finished_level[1], 2, 1);
            bsExtra.SetBits((uint)finished_level[2], 3, 1);
            bsExtra.SetBits((uint)finished_level[3], 4, 1);

            string sData = versionNumber + "," + bsExtra.GetRawData();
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
        
    }

    public void SetInstalled()
    {
        if (has_installed == 0)
        {
            has_installed = 1;
            dirty = 1;
            Save();
            saveDataManager.Instance.SaveNow();
        }
    }

    public void SetLevelUnlocked(int level)
    {
        // Only levels 0 to 3 have slots; higher levels are ignored.
        if (level > 3)
        {
            return;
        }

        // Only the first unlock of a level saves and forces an immediate save through
        // saveDataManager; repeat calls do nothing.
        if (finished_level[level] == 0)
        {
            finished_level[level] = 1;
            dirty = 1;
            Save();
            saveDataManager.Instance.SaveNow();
        }
    }

    public void MakeDirty()
    {
        dirty = 1;
        Save();
    }
}
