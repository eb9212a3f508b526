/*
 * Routes game events to an analytics backend through one shared manager. AnalyticsManager.Instance
 * is created lazily and holds a single AnalyticsBase. That reference stays null until
 * CreateUnityService runs, and until then every forwarding method drops its event. AnalyticsBase
 * defines each event as an empty virtual method, so a backend overrides just the events it
 * reports. AnalyticsService_Unity sends events through UnityEngine.Analytics, mostly as a
 * CustomEvent with a string-keyed dictionary, and turns zero-based level and list numbers into
 * padded labels before sending.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsBase
{
	public AnalyticsBase()
	{
	}

	/// <summary>
	/// Called once by AnalyticsManager.CreateUnityService right after construction, before any
	/// event is forwarded to the service.
	/// </summary>
	public virtual void Init () { }

	 public virtual void UnlockMapLevel(int level, int timestamp, string date) { }
	 public virtual void ListWin(int level, int list, int time, int tries, int hints) { }
	 public virtual void ListLose(int level, int list, int time, int tries, int hints) { }
	 public virtual void ListQuit(int level, int list, int time, int tries, int hints) { }
	 public virtual void HintPurchase(int amount, string location) { }
	 public virtual void PurchaseLevelUnlock(int level) { }
	 public virtual void PurchaseLevelPack(int pack) { }
	 public virtual void PurchaseListUnlock(int level) { }
     public virtual void PurchaseIAP(string productId, decimal price, string currency, string reciept, string signature) { }
     public virtual void WentAdFree(string productId, int timeStamp, string date) { }
     public virtual void FirstLaunch(int timeStamp, string date) { }
}
    
public class AnalyticsManager
{
	/// Implement Singleton pattern
	static private AnalyticsManager instance;
    /// <summary>
    /// Null until CreateUnityService runs; each public method below checks it, so events sent
    /// before then are lost rather than queued.
    /// </summary>
    private AnalyticsBase AnalyticsService;

	private AnalyticsManager()
	{
	}

	static public AnalyticsManager Instance
	{
		get
		{
			// Lazy creation with no locking; since the constructor is private, this getter is the
			// only way to obtain a manager.
			if(instance == null)
			{
				instance = new AnalyticsManager();
			}
			return instance;
		}
	}

    public void CreateUnityService()
    {
        // The guard makes repeated calls harmless: the service and its Init, including the
        // first-launch check, run once per manager.
        if(AnalyticsService == null)
        {
            AnalyticsService = new AnalyticsService_Unity();
            AnalyticsService.Init();
        }
    }

    public void UnlockMapLevel(int level, int timestamp, string date)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.UnlockMapLevel(level, timestamp, date);
        }
    }
    
    public void ListWin(int level, int list, int time, int tries, int hints)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.ListWin(level, list, time, tries, hints);
        }
    }
    
    public void ListLose(int level, int list, int time, int tries, int hints)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.ListLose(level, list, time, tries, hints);
        }
    }

    public void ListQuit(int level, int list, int time, int tries, int hints)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.ListQuit(level, list, time, tries, hints);
        }
    }

    public void HintPurchase(int amount, string location)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.HintPurchase(amount, location);
        }
    }

    public void PurchaseLevelUnlock(int level)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.PurchaseLevelUnlock(level);
        }
    }

    public void PurchaseLevelPack(int pack)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.PurchaseLevelPack(pack);
        }
    }

    public void PurchaseListUnlock(int level)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.PurchaseListUnlock(level);
        }
    }

    public void PurchaseIAP(string productId, decimal price, string currency, string reciept, string signature)
    {
        if(AnalyticsService != null)
        {
            // Receipt and signature are passed through unchanged to the service's PurchaseIAP.
            AnalyticsService.PurchaseIAP(productId, price, currency, reciept, signature);
        }
    }
    public void WentAdFree(string productId, int timeStamp, string date)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.WentAdFree(productId, timeStamp, date);
        }
    }
    public void FirstLaunch(int timeStamp, string date)
    {
        if(AnalyticsService != null)
        {
            AnalyticsService.FirstLaunch(timeStamp, date);
        }
    }
}

public class AnalyticsService_Unity : AnalyticsBase
{
	    public AnalyticsService_Unity()
	    {
	    }

	    public override void Init ()
	    {
            // When a user id was stored earlier under this key, it is attached to the analytics
            // events; otherwise events go out without one.
            if(PlayerPrefs.HasKey("PlayfabUserID"))
            {
                UnityEngine.Analytics.Analytics.SetUserId(PlayerPrefs.GetString("PlayfabUserID"));
            }
            // The key is written once FirstLaunch is sent, so it is sent only on the first Init.
            if (!PlayerPrefs.HasKey("Analytics_Unity_Saved_FirstPlay")) {
                // The timestamp comes from helper.GetCurrentTimestamp, and the date is the current
                // UTC time as a default-formatted string.
                FirstLaunch(helper.GetCurrentTimestamp(), System.DateTime.UtcNow.ToString());
                // PlayerPrefs.Save is not called here, so the key reaches disk whenever Unity next
                // saves prefs.
                PlayerPrefs.SetInt("Analytics_Unity_Saved_FirstPlay", 1);
            }
        }

	    public override void UnlockMapLevel(int level, int timestamp, string date)
	    {
		    // The level is sent as a padded label from GetLevelString; for example, level 4
		    // becomes "Level_05".
		    UnityEngine.Analytics.Analytics.CustomEvent("UnlockLevel",
			    new Dictionary<string, object>
			    {
				    {"level",GetLevelString(level)},
				    {"timestamp", timestamp},
				    {"date", date}
			    });
        }

	    public override void ListWin(int level, int list, int time, int tries, int hints)
	    {
		    // ListWin, ListLose and ListQuit send the same five fields under different event
		    // names; tries is reported as livesUsed and time as timeTaken.
		    UnityEngine.Analytics.Analytics.CustomEvent("ListWin",
			    new Dictionary<string, object>
			    {
				    {"level",GetLevelString(level)},
				    {"list",GetListString(list)},
				    {"timeTaken", time},
				    {"livesUsed", tries},
				    {"hintsUsed", hints}
			    });
        }
        
	    public override void ListLose(int level, int list, int time, int tries, int hints)
	    {
		    UnityEngine.Analytics.Analytics.CustomEvent("ListLose",
			    new Dictionary<string, object>
			    {
				    {"level",GetLevelString(level)},
				    {"list",GetListString(list)},
				    {"timeTaken", time},
				    {"livesUsed", tries},
				    {"hintsUsed", hints}
			    });
        }

	    public override void ListQuit(int level, int list, int time, int tries, int hints)
	    {
		    UnityEngine.Analytics.Analytics.CustomEvent("ListQuit",
			    new Dictionary<string, object>
			    {
				    {"level",GetLevelString(level)},
				    {"list",GetListString(list)},
				    {"timeTaken", time},
				    {"livesUsed", tries},
				    {"hintsUsed", hints}
			    });
        }

	    public override void HintPurchase(int amount, string location)
	    {
		    // The amount is sent as a text label rather than a number; for example, 5 becomes
		    // "hints_5".
		    UnityEngine.Analytics.Analytics.CustomEvent("PurchaseHints",
			    new Dictionary<string, object>
			    {
				    {"amount","hints_"+amount.ToString()},
				    {"location", location}
			    });
        }

	    public override void PurchaseLevelUnlock(int level)
	    {
		    UnityEngine.Analytics.Analytics.CustomEvent("PurchaseLevelUnlock",
			    new Dictionary<string, object>
			    {
				    {"level",GetLevelString(level)}
			    });
        }

	    public override void PurchaseLevelPack(int pack)
	    {
		    // GetPackString turns the pack number into a name, so the event carries a name rather
		    // than an index.
		    UnityEngine.Analytics.Analytics.CustomEvent("PurchaseLevelPack",
			    new Dictionary<string, object>
			    {
				    {"pack",GetPackString(pack)}
			    });
        }

	    public override void PurchaseListUnlock(int level)
	    {
		    UnityEngine.Analytics.Analytics.CustomEvent("PurchaseListUnlock",
			    new Dictionary<string, object>
			    {
				    {"list",GetListString(level)}
			    });
        }

	    /// <summary>
	    /// Converts a zero-based level index into a one-based label padded to two digits. For
	    /// example, 0 gives "Level_01", 8 gives "Level_09", 9 gives "Level_10", and 120 gives
	    /// "Level_121", since only values under 10 after the increment are padded.
	    /// </summary>
	    public string GetLevelString(int level)
	    {
		    level++;
		    string levelStr = "Level_"+level.ToString();
		    if(level<10)
			    levelStr = "Level_0"+level.ToString();
		    return levelStr;
	    }

	    public string GetPackString(int pack)
	    {
		    // Pack 0 maps to one fixed name, and every other value, including negatives, maps to
		    // the second name.
		    if(pack==0)
			    return "TriviAlist! 2";
		    return "TriviAlist! Showbiz";
	    }

	    /// <summary>
	    /// Uses the same scheme as GetLevelString: list 0 gives "List_01" and 14 gives "List_15".
	    /// </summary>
	    public string GetListString(int list)
	    {
		    list++;
		    string listStr = "List_"+list.ToString();
		    if(list<10)
			    listStr = "List_0"+list.ToString();
		    return listStr;
	    }

        public override void PurchaseIAP(string productId, decimal price, string currency, string reciept, string signature)
        {
            // Uses the built-in Analytics.Transaction call instead of a CustomEvent, passing all
            // five values as given.
            UnityEngine.Analytics.Analytics.Transaction(productId, price, currency, reciept, signature);
        }

        public override void WentAdFree(string productId, int timeStamp, string date)
        {
            // timeStamp and date are recorded exactly as the caller supplies them; nothing here
            // checks that they agree.
            UnityEngine.Analytics.Analytics.CustomEvent("AdFreePurchase",
                new Dictionary<string, object>
                {
				    {"productId",productId},
				    {"timeStamp", timeStamp},
				    {"date", date}
                });
        }

        public override void FirstLaunch(int timeStamp, string date)
        {
            UnityEngine.Analytics.Analytics.CustomEvent("FirstLaunch",
                new Dictionary<string, object>
                {
				    {"timeStamp", timeStamp},
				    {"date", date}
                });
        }
    }
