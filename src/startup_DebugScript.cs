using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;


public class startup_DebugScript : MonoBehaviour
{
    // Debug options here that override values that are set in the levelEditor data or somewhere else
    public bool UnlockAllLevels;
	public bool SkipGameCeremony;
	public bool AlwaysWinGame;
	public bool EnableTutorial;
    public bool DisableSaving;
	public bool AllowUnlockLevels;
    public bool shortTimer;
    // Use this for initialization
    void Start()
    {
        // The inspector toggles overwrite the global debug flags each time this runs.
        globals.SKIP_GAME_CEREMONY  = SkipGameCeremony;
		globals.DISABLE_SAVING      = DisableSaving;
		globals.UNLOCK_ALL_LEVELS   = UnlockAllLevels;
		globals.ALWAYS_WIN_GAME     = AlwaysWinGame;
		globals.ALLOW_UNLOCK_LEVELS = AllowUnlockLevels;
        globals.SHORT_TIMER         = shortTimer;

        // Inventory items 0 and 1 are changed only when the toggle is on. Otherwise the inventory
        // is left untouched.
        if (EnableTutorial)
        {
            Inventory.Instance.SetItem(0, 0);
            Inventory.Instance.SetItem(1, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
