/*
 * Static game state shared across scenes, plus helpers that read the current level's items and
 * draw random orders. The level data comes from levelData, and the item readers work on
 * currentLevelDetail. GetQuestions, GetNumQuestions and GetRandomQuestions fill it with a default
 * level when it is null, but GetAnswers and GetExtraData do not, so one of those or
 * LoadLevelDataDebug must run first. Selected level, end state and online flags are public static
 * fields that SetSinglePlayerLevel and SetOnlineGame reset together. initalise runs its loads once
 * per process.
 */
using System.Collections.Generic;
using UnityEngine;

public class globals
{
public const int LEVEL_STATE_UNPLAYED = 0;
public const int LEVEL_STATE_WON = 1;
public const int LEVEL_STATE_LOST = 2;
public const int LEVEL_STATE_UNLOCKED = 3;

public static bool ShowInterstitialOnPlayLevel;

public const int GAME_TYPE_MATCH=0;
public const int GAME_TYPE_SORT=1;
public const int GAME_TYPE_SELECT=2;

public const bool RANDOMISE_BOARD = true;

public const bool 		ALLOW_CLICK_TILE 		= false;
public static bool 		UNLOCK_ALL_LEVELS 		= false;
public static bool 		SKIP_GAME_CEREMONY;
public static bool 		DISABLE_SAVING			= false;

	
public static bool 		ALWAYS_WIN_GAME 		= false;
public const bool 		SHOW_LEVEL_NUMBER 		= false;
public static bool 		ALLOW_UNLOCK_LEVELS 	= false;
public static bool 		SHORT_TIMER 			= false;
public static int UNLOCKS_BEFORE_WALL = 3;

public static int NumGamesPlayed;

public static bool initialized = false;
public static bool freePlayMode;

public static int levelMap_SelectedLevel = 0;
public static int levelDetail_currentList = 0;
public static int[] levelDetail_randomOrder;
public static bool shown_fail_message = false;
public static string debug_level_type;

public static JsonLevelData currentLevelDetail;

public static bool returned_from_game = false;
public static int result_hearts = 0;
/// <summary>
/// Holds one of the LEVEL_STATE_ values, and SetSinglePlayerLevel puts it back to
/// LEVEL_STATE_UNPLAYED.
/// </summary>
public static int level_EndState = 0;


public static bool is_online_mode = false;
public static bool is_single_player = true;

public static photonRoom m_CurrentOnlineGame;
public static bool[] multiplayer_activeGames;
public static int UNLOCK_TIME = 21600; // 6 HOURS
public static int LIST_UNLOCK_TIME = 28800; // 8 HOURS
public static int MP_GAME_TIME = 86400; // 24 HOURS


public static string m_VersionNumber;
public static float GAME_TIME = 150;
	

static bool m_bAudioEnabled = false;

public static int HintsUsed = 0;


public static Texture2D[] profilePics;
public static Texture2D[] subjectIcons;

public static string m_UniqueDUID = string.Empty;
public static string m_iosVendorID =string.Empty;
public static string m_iosAdID =string.Empty;

public const int GAME_TRIVIALIST=0; public const int GAME_TRIVIALIST_2=1; public const int GAME_TRIVIALIST_SHOWBIZ=2;
public static int selected_game = 0;
	
public static void initalise ( )
{
// The flag is set before the loads run, so later calls do nothing even if a load fails partway.
if ( initialized )
{
return;
}

initialized = true;

LoadProfilePics();
LoadSubjectIcons();
}
	
public static void LoadProfilePics ( )
{
profilePics = new Texture2D[10];

// Builds the names PROFILE_PIC_01 to PROFILE_PIC_09, then PROFILE_PIC_10 for the last one. For i=9
// the first name would be PROFILE_PIC_010, which the branch replaces. The "as" cast leaves a null
// slot if nothing loads as a Texture2D.
for( int i=0; i<10; i++ )
{
int iIndex = i+1;
string file = "PROFILE_PIC_0" + iIndex;
if(iIndex ==10)
{
file = "PROFILE_PIC_10";
}
profilePics[i] = Resources.Load(file) as Texture2D;

}
}

public static void LoadSubjectIcons ( )
{
subjectIcons = new Texture2D[20];
}

public static Sprite GetProfilePic ( int index )
{
return GameObject.Find("Singletons").GetComponent<SingletonScript>().GetProfilePic(index);
}

public static int GetHints()
{
	int iHints = (int)saveDataManager.Instance.PlayerData.GetHints ();
	return iHints;
}

public static string GetLevelTheme(int iLevel)
{

	// Each of these reads the first entry of the list that levelData.GetLevels returns for the
	// level.
	JsonLevelData[] list = levelData.GetLevels(iLevel);
	return list[0].leveltheme;
}

public static string GetLevelName ( )
{
JsonLevelData[] list = levelData.GetLevels(levelMap_SelectedLevel);
return list[0].leveltheme;	
}

public static int GetLevelUnlockTarget ( )
{
JsonLevelData[] list = levelData.GetLevels(levelMap_SelectedLevel);
return list[0].unlockgoal;
}

//! Reset player progress
static public void resetLevelData()
{
PlayerPrefs.Save();
}


public static void SaveLevelProgress ()
{
PlayerPrefs.Save();
}

public static string[] GetQuestions ()
{

// With no level chosen, it falls back to the first entry of level 0 and keeps it in the shared
// field for later calls.
if ( currentLevelDetail == null )
{
currentLevelDetail = levelData.GetLevels(0)[0];
}
	
JsonLevelData level = currentLevelDetail;
string[] questions = new string[20];

questions[0] = level.item1;
questions[1] = level.item2;
questions[2] = level.item3;
questions[3] = level.item4;
questions[4] = level.item5;
questions[5] = level.item6;
questions[6] = level.item7;
questions[7] = level.item8;
questions[8] = level.item9;
questions[9] = level.item10;

questions[10] = level.item11;
questions[11] = level.item12;
questions[12] = level.item13;
questions[13] = level.item14;
questions[14] = level.item15;
questions[15] = level.item16;
questions[16] = level.item17;
questions[17] = level.item18;
questions[18] = level.item19;
questions[19] = level.item20;

return questions;
}

public static string[] GetAnswers ()
{
// Reads currentLevelDetail as it is, with no fallback, so a level must already be set.
JsonLevelData levelData = currentLevelDetail;
string[] answers = new string[20];

answers[0] = levelData.item1data;
answers[1] = levelData.item2data;
answers[2] = levelData.item3data;
answers[3] = levelData.item4data;
answers[4] = levelData.item5data;
answers[5] = levelData.item6data;
answers[6] = levelData.item7data;
answers[7] = levelData.item8data;
answers[8] = levelData.item9data;
answers[9] = levelData.item10data;

answers[10] = levelData.item11data;
answers[11] = levelData.item12data;
answers[12] = levelData.item13data;
answers[13] = levelData.item14data;
answers[14] = levelData.item15data;
answers[15] = levelData.item16data;
answers[16] = levelData.item17data;
answers[17] = levelData.item18data;
answers[18] = levelData.item19data;
answers[19] = levelData.item20data;
return answers;
}

public static string[] GetExtraData ( )
{
	JsonLevelData levelData = currentLevelDetail;
	string[] questions = new string[10];

	questions[0] = levelData.item1data2;
	questions[1] = levelData.item2data2;
	questions[2] = levelData.item3data2;
	questions[3] = levelData.item4data2;
	questions[4] = levelData.item5data2;
	questions[5] = levelData.item6data2;
	questions[6] = levelData.item7data2;
	questions[7] = levelData.item8data2;
	questions[8] = levelData.item9data2;
	questions[9] = levelData.item10data2;

	return questions;
}

public static int GetNumQuestions ()
{
string[] questions = GetQuestions();

// Returns the index of the first "NULL" item, or 20 when none is. For example, if items 1 to 12 are
// filled and item13 is "NULL", this returns 12. ToUpper throws if an item is null.
for( int i=0; i<questions.Length ; i++ )
{
if ( questions[i].ToUpper() == "NULL" )
{
return i;
}
}

return questions.Length;
}

public static int[] GetSortRandomQuestions ( int numQuestions )
{
// The candidates are the indexes 0 to n-1 before the first "NULL" item, so only that leading run
// can be chosen.
int numAvailableQuestions = GetNumQuestions();

List<int> availableQuestions = new List<int>(numAvailableQuestions);

for ( int i=0; i<numAvailableQuestions; i++ )
{
	availableQuestions.Add(i);
}

List<int> randoms = CoreFramework.List.GetDistinctRandoms<int>(availableQuestions,numQuestions);
return randoms.ToArray();
}

public static void LoadLevelDataDebug ( int level )
{
currentLevelDetail = levelData.getListNumber(level);
}

public static int[] GetRandomQuestions ( int numQuestions, bool bSplit = false )
{
string[] questions = new string[20];
string[] answers = new string[20];

if ( currentLevelDetail == null )
{
// In this debug fallback, entries 0, 5 and 10 of level 0 stand for sort, match and identify. Any
// other debug_level_type leaves the field null.
if ( debug_level_type == "sort" )
{
currentLevelDetail = levelData.GetLevels(0)[0];
}
else if ( debug_level_type == "match" )
{
currentLevelDetail = levelData.GetLevels(0)[5];
}
else if ( debug_level_type == "identify" )
{
currentLevelDetail = levelData.GetLevels(0)[10];
}
}

JsonLevelData level = currentLevelDetail;

questions[0] = level.item1;
questions[1] = level.item2;
questions[2] = level.item3;
questions[3] = level.item4;
questions[4] = level.item5;
questions[5] = level.item6;
questions[6] = level.item7;
questions[7] = level.item8;
questions[8] = level.item9;
questions[9] = level.item10;

questions[10] = level.item11;
questions[11] = level.item12;
questions[12] = level.item13;
questions[13] = level.item14;
questions[14] = level.item15;
questions[15] = level.item16;
questions[16] = level.item18;
questions[17] = level.item19;
questions[18] = level.item20;

answers[0] = level.item1data;
answers[1] = level.item2data;
answers[2] = level.item3data;
answers[3] = level.item4data;
answers[4] = level.item5data;
answers[5] = level.item6data;
answers[6] = level.item7data;
answers[7] = level.item8data;
answers[8] = level.item9data;
answers[9] = level.item10data;

answers[10] = level.item11data;
answers[11] = level.item12data;
answers[12] = level.item13data;
answers[13] = level.item14data;
answers[14] = level.item15data;
answers[15] = level.item16data;
answers[16] = level.item17data;
answers[17] = level.item18data;
answers[18] = level.item19data;
answers[19] = level.item20data;

int numAvailableQuestions = 0;
int numAvailableQuestionsPart2 = 0;

// Counts up to the last answer that is not "NULL", not the first "NULL", so gaps are included. If
// answers 1 to 8 are filled, answer 9 is "NULL" and answer 10 is filled, the count is 10. In split
// mode each half of ten is counted on its own.
if ( ! bSplit )
{
for( int i=0; i<20 ; i++ )
{
if ( answers[i].ToUpper() != "NULL" )
{
numAvailableQuestions = i+1;
}
}
}
else
{
for( int i=0; i<10 ; i++ )
{
if ( answers[i].ToUpper() != "NULL" )
{
numAvailableQuestions = i+1;
}
}

for( int i=10; i<20 ; i++ )
{
if ( answers[i].ToUpper() != "NULL" )
{
numAvailableQuestionsPart2 = i-10+1;
}
}
}

int[] randoms = new int[numQuestions];

//init
for( int i=0; i<numQuestions ; i++ )
{
	randoms[i] = -1;
}

// bUnique is true when the draw equals an earlier entry, and then the draw repeats. This means
// numQuestions can't exceed the number of values in range, or the loop does not end.
for( int i=0; i<numQuestions; i++ )
{
bool bUnique = false;
do
{
bUnique = false;

int rand = 0;

if ( bSplit )
{
// In split mode the first five picks come from the first half. From the sixth on, picks come from
// 10 to 9+numAvailableQuestionsPart2. For example, if part 2 has 4 items, those picks fall in 10
// to 13.
if ( i > 4 )
{
// Random.Range with ints excludes its upper bound.
rand = Random.Range(10, 10+numAvailableQuestionsPart2 );
}
else
{
rand = Random.Range(0, numAvailableQuestions );
}
}
else
{
rand = Random.Range(0, numAvailableQuestions );
}

for( int j=0; j<i ; j++ )
{
if ( randoms[j] == rand )
{
bUnique = true;
}
}

randoms[i] = rand;
}while (bUnique);
}

return randoms;
}

public static int[] GetRandomOrder ( int iNum )
{
// Each draw repeats until it differs from every earlier entry, so the result is a random ordering
// of 0 to iNum-1. For an iNum of 0 it is empty.
int[] randoms = new int[iNum];

//init
for( int i=0; i<iNum ; i++ )
{
randoms[i] = -1;
}

for( int i=0; i<iNum; i++ )
{
bool bUnique = false;
do
{
bUnique = false;

int rand = 0;

rand = Random.Range(0, iNum );

for( int j=0; j<i ; j++ )
{
if ( randoms[j] == rand )
{
bUnique = true;
}
}

randoms[i] = rand;
}while (bUnique);
}

return randoms;
}

public static int[] GetMPRandomOrder ( int iNum )
{
int[] randoms = new int[iNum];

//init
for( int i=0; i<iNum ; i++ )
{
randoms[i] = -1;
}

// Each pass k fills its fifth of the entries, so an order of 15 is drawn as five sets of three.
for( int k=0; k<5 ; k++ )
{
// The bounds use integer division, and the last bound is 5*iNum/5 = iNum, so every index is
// filled. With iNum=7 the passes cover [0,1), [1,2), [2,4), [4,5) and [5,7). Uniqueness is checked
// against all earlier entries, so the result is still a full ordering of 0 to iNum-1.
for( int i=k*iNum/5; i<(k+1)*iNum/5; i++ )
{
bool bUnique = false;
do
{
bUnique = false;

int rand = 0;

rand = Random.Range(0, iNum );

for( int j=0; j<i ; j++ )
{
if ( randoms[j] == rand )
{
bUnique = true;
}
}

randoms[i] = rand;
}while (bUnique);
}
}

return randoms;
}


public static void SetOnlineGame( )
{
	// Online play always uses game 0 and level 0.
	levelData.SelectGame(0);
	levelMap_SelectedLevel = 0;

	is_single_player = false;
	is_online_mode = true;
}

public static void DeleteMPGame ( int iIndex )
{
// The whole array is stored under one key after the change, and PlayerPrefs.Save writes it to disk
// at once.
multiplayer_activeGames[iIndex] = false;
PlayerPrefsX.SetBoolArray("mp_active_local_game_list", multiplayer_activeGames );
	
PlayerPrefs.Save();
}

public static void GenerateUniqueDeviceID ()
{
// On Android this reads Settings.Secure's android_id through the Java bridge. On iPhone the field
// keeps its current value. Elsewhere it uses SystemInfo.deviceUniqueIdentifier with a fixed suffix
// added.
if ( Application.platform == RuntimePlatform.Android )
{
AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
AndroidJavaObject objActivity = 
	clsUnity.GetStatic<AndroidJavaObject>("currentActivity");

AndroidJavaObject objResolver = 
	objActivity.Call<AndroidJavaObject>("getContentResolver");

AndroidJavaClass clsSecure = new AndroidJavaClass("android.provider.Settings$Secure");

m_UniqueDUID = clsSecure.CallStatic<string>("getString", objResolver, "android_id");
}
else if ( Application.platform == RuntimePlatform.IPhonePlayer)
{	
}
else
{

m_UniqueDUID = SystemInfo.deviceUniqueIdentifier + "_010";
}

Debug.Log("UNIQUE DEVICE ID = " + m_UniqueDUID );
}

public static void SetSinglePlayerLevel ( int iLevelSelected )
{
	saveDataManager.gameData.SetSinglePlayerLevel ( iLevelSelected ); 
	
	// Resets the end state and the returned flag, so the newly chosen level starts as unplayed.
	levelMap_SelectedLevel = iLevelSelected; 
	level_EndState = globals.LEVEL_STATE_UNPLAYED;
	returned_from_game = false;
}

public static string GetUserID ()
{

	return playfabManager.Instance.PlayFabId;
}

public static void ResetGame ()
{
	
}
		
public static bool isKindle ()
{
	
string str = SystemInfo.deviceModel;
Debug.Log("Device Model = " + str );
		
// Contains is case-sensitive, so only a model string with "Amazon" in exactly that case matches.
if (str.Contains("Amazon" ))
{
return true;
}
		
return false;
}
}
