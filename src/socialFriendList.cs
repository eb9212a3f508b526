/*
 * Tracks stored friends, the local player's own profile and unsaved random opponents. Friends
 * persist as contiguous PlayerPrefs entries 0 to count-1 plus a count key, and Load rebuilds both
 * lists from them, so Load must run before any add or lookup. Lookups scan linearly and match on
 * Facebook id or PlayFab id, returning null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class socialFriendList
{
	int numFriends;
	List<socialFriend> friends;
    List<socialFriend> randomPlayers;
    socialFriend myProfile;

	public socialFriendList()
	{
    }

	public void Load()
	{
		friends = new List<socialFriend>();
        randomPlayers = new List<socialFriend>();

        // With no stored count, numFriends stays 0 and the friends list starts empty.
        if (PlayerPrefs.HasKey("socialData_NumFriends"))
        {
            numFriends = PlayerPrefs.GetInt("socialData_NumFriends");
            
            for (int i = 0; i < numFriends; i++)
            {
                friends.Add(LoadFriend(i));
            }
        }
    }

    public void Delete()
    {
        if (friends != null)
        {
            for (int i = 0; i < friends.Count; i++)
            {
                friends[i].Delete();
            }
        }

        if (myProfile != null)
        {
            myProfile.Delete();
        }

        // Random players keep their in-memory list; they were never stored, so there are no keys
        // to remove.
        myProfile = null;
        friends = null;

        PlayerPrefs.DeleteKey("socialData_NumFriends");
    }

	public socialFriend LoadFriend(int friendIndex)
	{
		socialFriend tempFriend = new socialFriend();
		tempFriend.Load( friendIndex );
		
		return tempFriend;
	}

	public void AddMyProfile()
	{
		myProfile = new socialFriend();
        // The own profile draws on playfabManager and facebookManager and is not saved here.
        myProfile.SetupMyProfile(playfabManager.Instance.GetDisplayName(), facebookManager.Instance.GetFacebookID(), playfabManager.Instance.PlayFabId);
    }
	
	public void AddFriendFromFacebook( string userName, string facebookId, string playfabId )
	{
		// A Facebook id already in the list updates that entry instead of adding a duplicate.
		for ( int i = 0; i < numFriends; ++i )
		{
			if (friends[i].GetFacebookId() == facebookId)
			{
				friends[i].UpdateDetails( userName, playfabId );
				return;
			}
		}
		
		socialFriend tempFriend = new socialFriend();
		// The new friend's index is the old count, so with 3 friends stored at 0, 1 and 2 it goes
		// to 3 and the count becomes 4.
		tempFriend.SetupFromFacebook( numFriends, userName, facebookId, playfabId );
		friends.Add(tempFriend);
		
		numFriends++;
		PlayerPrefs.SetInt("socialData_NumFriends", numFriends);
    }

    public int GetNumFriends()
    {
        return numFriends;
    }

    public socialFriend GetFriend(int index)
    {
        return friends[index];
    }

    public Sprite GetFriendProfilePic(string playfabId)
    {
        socialFriend friend = GetFriendByPlayfabId(playfabId);

        if ( friend != null )
        {
            return friend.GetProfilePicSprite();
        }

        return null;
    }

    public Sprite GetMyProfilePic()
    {
        if (myProfile == null)
        {
            return null;
        }

        return myProfile.GetProfilePicSprite();
    }

    public socialFriend GetFriendByPlayfabId(string playfabId )
    {
        for (int i = 0; i < numFriends; ++i)
        {
            if (friends[i].GetPlayfabId() == playfabId)
            {
                return friends[i];
            }
        }

        return null;
    }

    public void AddRandomPlayer(string FacebookID)
    {
        // Random players are matched on Facebook id only; a repeat id is ignored, so its picture
        // downloads once.
        for (int i = 0; i < randomPlayers.Count; ++i)
        {
            if (randomPlayers[i].GetFacebookId() == FacebookID)
            {
                return;
            }
        }

        socialFriend tempFriend = new socialFriend();
        tempFriend.SetupRandom(FacebookID);
        randomPlayers.Add(tempFriend);
    }

    public Sprite GetRandomPlayerPic(string FacebookID)
    {
        for (int i = 0; i < randomPlayers.Count; ++i)
        {
            if (randomPlayers[i].GetFacebookId() == FacebookID)
            {
                return randomPlayers[i].GetProfilePicSprite();
            }
        }

        return null;
    }
}
