/*
 * Fills one achievement tile. Setup records the index, shows either the locked or the unlocked
 * child tile according to the achievement manager, and writes the achievement's name and
 * description into the visible one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CoreFramework;
using GameAnalyticsSDK;

public class Menu_AchievementsButtonScript : MonoBehaviour
{
	private GameObject lockedTile;
	private GameObject unlockedTile;

	private int m_iAchievementIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Call after the tile is instantiated; the children are looked up by name, so a prefab lacking
	/// LockedTile or UnlockedTile throws when gameObject is read.
	/// </summary>
	public void Setup(int iAchievementIndex)
	{
		m_iAchievementIndex = iAchievementIndex;
		lockedTile = transform.Find("LockedTile").gameObject;
		unlockedTile = transform.Find("UnlockedTile").gameObject;

		bool bUnlocked = achievementManager.Instance.IsUnlocked (iAchievementIndex);

		// Only the shown tile gets text; the hidden one keeps the prefab's labels.
		if(bUnlocked)
		{
			lockedTile.SetActive(false);
			unlockedTile.transform.Find("TEXTBOX").transform.Find("LARGE_TEXT").GetComponent<Text>().text = achievementManager.Instance.GetAchievementName(m_iAchievementIndex);
			unlockedTile.transform.Find("TEXTBOX").transform.Find("SMALLER_TEXT").GetComponent<Text>().text = achievementManager.Instance.GetAchievementDesc(m_iAchievementIndex);
		}
		else
		{
			unlockedTile.SetActive(false);
			lockedTile.transform.Find("TEXTBOX").transform.Find("LARGE_TEXT").GetComponent<Text>().text = achievementManager.Instance.GetAchievementName(m_iAchievementIndex);
			lockedTile.transform.Find("TEXTBOX").transform.Find("SMALLER_TEXT").GetComponent<Text>().text = achievementManager.Instance.GetAchievementDesc(m_iAchievementIndex);
		}
	}
}
