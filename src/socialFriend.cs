/*
 * Holds one player's name and Facebook and PlayFab ids, stored as a six-string array under a
 * PlayerPrefs key built from its list index, plus a profile picture that is not stored. Loading or
 * setup starts a download through socialManager, which later hands the sprite back through
 * SetProfilePic, so GetProfilePicSprite returns null until it arrives.
 */
using UnityEngine;

public class socialFriend
{ 
    string dataVersion = string.Empty;
    string fullname = string.Empty;
    string forename = string.Empty;
    string surname = string.Empty;
    string facebookId = string.Empty;
    string playfabId = string.Empty;
    Sprite profilePic = null;

    int index; 
	
	public socialFriend() { }
	
	public void Load( int friendIndex )
	{
		index = friendIndex;
		
		// With no stored key the fields stay empty and no picture download starts.
		if ( PlayerPrefs.HasKey("socialData_Friend_" + friendIndex.ToString()) )
		{
			string[] data = ( PlayerPrefsX.GetStringArray("socialData_Friend_" + friendIndex.ToString()) ); 
			
			dataVersion = data[0];
			fullname = data[1];
			forename = data[2];
			surname = data[3];
			facebookId = data[4];
            playfabId = data[5];
            LoadProfilePic();
        }
	}
	
	public void Save()
	{
		// Save always stamps version "1", whatever Load read.
		dataVersion = "1";
	
		string[] data = new string[6];
		
		data[0] = dataVersion;
		data[1] = fullname;
		data[2] = forename;
		data[3] = surname;
		data[4] = facebookId;
		data[5] = playfabId;
		
		
		PlayerPrefsX.SetStringArray("socialData_Friend_"+index.ToString(), data);
        PlayerPrefs.Save();
	}

    public void Delete()
    {
        PlayerPrefs.DeleteKey("socialData_Friend_" + index.ToString());
    }
	
	public void SetupMyProfile( string userName, string id, string pfId )
	{ 
		fullname = userName;
		facebookId = id;
        playfabId = pfId;
        LoadProfilePic();
    }
	
	/// <summary>
	/// Unlike SetupMyProfile, this persists the friend right away, under the index given.
	/// </summary>
	public void SetupFromFacebook( int friendIndex, string userName, string id, string pfId )
	{
		index = friendIndex;
		fullname = userName;
		facebookId = id;
        playfabId = pfId;
        LoadProfilePic();
        Save();
	}

    /// <summary>
    /// Random players get only a Facebook id, enough to fetch a picture; nothing is saved.
    /// </summary>
    public void SetupRandom(string id)
    {
        facebookId = id;
        LoadProfilePic();
    }

	public void UpdateDetails(string userName, string pfId)
	{
		// Writes only when the name or PlayFab id actually changed.
		if ( pfId != playfabId || fullname != userName )
		{
			playfabId = pfId;
			fullname = userName;
            Save();
		}
	}
	
	public string GetFacebookId()
	{
		return facebookId;
	}

	public string GetFullName()
	{
		return fullname;
	}
	
	public string GetProfilePicURL()
	{
		return "https://graph.facebook.com/v2.2/" + facebookId + "/picture?type=square";
	}

    public string GetPlayfabId()
    {
        return playfabId;
    }

    public void LoadProfilePic()
    {
        socialManager.Instance.LoadProfilePic(GetProfilePicURL(), this);
    }

    public Sprite GetProfilePicSprite()
    {
        return profilePic;
    }

    public void SetProfilePic( Sprite sprite )
    {
        profilePic = sprite;
    }
}
