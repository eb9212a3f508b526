/*
 * Stores each achievement's unlocked, award-shown and online-dirty flags in PlayerPrefs as a
 * three-entry bool array, under a key built from its id. Subclasses override CheckComplete. Unlock
 * sets the dirty flag, and SetSavedToServer clears it. SetUnlocked sets the state directly and
 * clears the dirty flag.
 */
using UnityEngine;
using FrameworkOverlay;
using CoreFramework;

public class Achievement  {

    protected int achievementId = 0;
	protected bool unlocked = false;
	protected bool awardShown = false;
	protected bool onlineSaveDirty = false;
	protected float progress = 0f;

    public string m_serviceIdentifier = string.Empty;

    private string achievementSaveString;

    public Achievement() { }

	public void SetID(int Id)
	{
        achievementId = Id;
        // The save key is only built here, so SetID must be called before Load or Save.
        achievementSaveString = "Achievement_save_" + Id;
    }

    public virtual bool CheckComplete()
    {
        return false;
    }

	public bool IsUnlocked()
	{
		return unlocked;
	}

	public void SetUnlocked(int iUnlocked)
	{
		unlocked = false;
		// Only 1 unlocks; 0, 2 or any other value leaves it locked.
		if (iUnlocked == 1) 
        {
			unlocked = true;
        }

        onlineSaveDirty = false;
		awardShown = true;

        // Passing false writes the array but skips flushing PlayerPrefs to disk.
        Save(false);
	}

    public virtual void Unlock()
    {
        unlocked = true;
        onlineSaveDirty = true;

        Save(true);
    }

    public void Load()
    {

		unlocked = false;
		awardShown = false;
		onlineSaveDirty = false;

		if (PlayerPrefs.HasKey (achievementSaveString)) {
			bool[] loadedArray = PlayerPrefsX.GetBoolArray(achievementSaveString);
			// Indexes 0 to 2 must match the order Save writes them in.
			unlocked = loadedArray [0];
			awardShown = loadedArray [1];
			onlineSaveDirty = loadedArray [2];
		}
    }
    public void Save(bool savePrefs = true)
    {
		bool[] saveArray = { unlocked, awardShown, onlineSaveDirty };
        PlayerPrefsX.SetBoolArray(achievementSaveString, saveArray);

        if (savePrefs) 
        {
            PlayerPrefs.Save();
        }
    }


	public bool IsDirty()
	{
		return onlineSaveDirty;
	}

	public void SetSavedToServer()
	{
		onlineSaveDirty = false;
		Save (false);
	}

    public void Reset()
    {
        // Only the dirty flag changes; the unlocked and awardShown flags keep their values.
        onlineSaveDirty = true;
        Save(true);
    }
}
