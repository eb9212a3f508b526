/*
 * Moves player data kept in PlayerPrefs into the server account: a profile picture index, a
 * display name, and achievements returned by a cloud script, which are written to global server
 * data. MigrateAccount runs these three steps in order and starts each one only after the previous
 * one reports success. The first failure ends the chain with false. A step whose PlayerPrefs key
 * is missing or empty counts as success. Each key is deleted only once its value is stored or
 * discarded, so a failed step keeps its data for a later call. The services are fetched in
 * OnCompleteInitialisation, which must run before MigrateAccount.
 */
using UnityEngine;
using CoreFramework;
using CoreFramework.Json;
using FrameworkOverlay;
using System;
using System.Collections.Generic;

namespace Trivialist
{
	public sealed class MigrateAccountService : Service
	{
		private LoginService 		m_loginService;
		private ProfileService 		m_profileService;
		private PopupService		m_popupService;
		private ServerDataService	m_serverDataService;
		private CloudScriptService	m_cloudScriptService;

		private const string	k_keyProfilePicture = "Player_ProfilePic";
		private const string    k_keyProfileName = "Playfab_DisplayName";
		private const string 	k_keyAchievements = "Achievements";
		
		/// <summary>
		/// Table from index to picture path. Index 3 has no entry.
		/// </summary>
		private static readonly Dictionary<int, string> k_profileIcons = new Dictionary<int, string>()
		{
			{ 0, "ProfilePictures/Heart.png" },
			{ 1, "ProfilePictures/Crown.png" },
			{ 2, "ProfilePictures/Jewel.png" },
			{ 4, "ProfilePictures/Skull.png" },
			{ 5, "ProfilePictures/Umbrella.png" },
			{ 6, "ProfilePictures/Owl.png" },
            { 7, "ProfilePictures/HatAmerica.png" },
			{ 8, "ProfilePictures/Rocket.png" },
		};

		public MigrateAccountService() : base()
		{		
		}

		public override void OnCompleteInitialisation()
		{
			m_loginService = GlobalDirector.Service<LoginService>();
			m_profileService = GlobalDirector.Service<ProfileService>();
			m_popupService = GlobalDirector.Service<PopupService>();
			m_serverDataService = GlobalDirector.Service<ServerDataService>();
			m_cloudScriptService = GlobalDirector.Service<CloudScriptService>();
		}

		public void MigrateAccount( Action<bool> callback )
		{
			MigrateProfilePicture
			(
				(bool pictureSuccess) =>
				{
					if( pictureSuccess )
					{
						MigrateProfileName
						(
							(bool nameSuccess) => 
							{
								if( nameSuccess )
								{
									MigrateServerData( callback );
								}
								else
								{
									callback.SafeInvoke( false );
								}
							}
						);
					}
					else
					{
						callback.SafeInvoke( false );	
					}
				}
			);
		}

		/// <summary>
		/// Reverse lookup by linear scan. An ID not found returns 0, the same index as
		/// "ProfilePictures/Heart.png", so an unknown ID and Heart give the same result.
		/// </summary>
		public static int GetPictureIndex( string profilePictureID )
		{
			int iconIndex = 0;

			foreach( KeyValuePair<int,string> entry in k_profileIcons )
			{
				if( entry.Value == profilePictureID )
				{
					iconIndex = entry.Key;
					break;
				}
			}

			return iconIndex;
		}

		/// <summary>
		/// Returns an empty string for an index without an entry, such as 3 or 9.
		/// </summary>
		public static string GetPictureID( int profilePictureIndex )
		{
			string profilePictureID = string.Empty;
			
			if( k_profileIcons.ContainsKey( profilePictureIndex ) )
			{
				profilePictureID = k_profileIcons[ profilePictureIndex ];
			}

			return profilePictureID;
		}

		private void MigrateServerData( Action<bool> callback )
		{
			m_cloudScriptService.ImmediateCloudScript
			(
				"getLegacyAchievements",
				null,
				( Dictionary<string,object> dictionary ) => 
				{
					// Only the Achievements value is copied into a new payload. A null reply, a
					// reply without that key, or the error callback each report false.
					if( dictionary != null && dictionary.ContainsKey( k_keyAchievements ) )
					{
						JsonDictionary payload = new JsonDictionary();

						payload.Add( k_keyAchievements, dictionary[ k_keyAchievements ] );

						// Written under the game ID from GameSettings, and the update's own
						// success flag becomes the result.
						m_serverDataService.UpdateGlobalData
						(
							GameSettings.Instance().m_gameID,
							payload,
							(bool success) => 
							{
								callback.SafeInvoke( success );
							}
						);
					}
					else
					{
						callback.SafeInvoke( false );
					}
				},
				() => 
				{
					callback.SafeInvoke( false );
				}
			);
		}

		private void MigrateProfilePicture( Action<bool> callback )
		{
			if( PlayerPrefs.HasKey( k_keyProfilePicture ) )
			{
				int iconIndex = PlayerPrefs.GetInt( k_keyProfilePicture );

				string profilePictureID = GetPictureID( iconIndex );

				// An index with no picture, such as 3, is removed from PlayerPrefs and treated as
				// done, without calling the profile service.
				if( profilePictureID != string.Empty )
				{
					m_profileService.SetProfilePicID
					(
						profilePictureID,
						(ProfilePictureResult result) => 
						{
							if( result == ProfilePictureResult.Success )
							{
								PlayerPrefs.DeleteKey( k_keyProfilePicture );
						
								callback.SafeInvoke( true );
							}
							else
							{
								callback.SafeInvoke( false );
							}
						}
					);
				}
				else
				{
					PlayerPrefs.DeleteKey( k_keyProfilePicture );
							
					callback.SafeInvoke( true );
				}
			}
			else
			{
				callback.SafeInvoke( true );
			}
		}

		private void MigrateProfileName( Action<bool> callback )
		{
			if( PlayerPrefs.HasKey( k_keyProfileName ) )
			{
				string diplayName = PlayerPrefs.GetString( k_keyProfileName );

				if( diplayName != string.Empty )
				{
					// The server name takes priority: when the account already has a non-empty
					// display name, the local name is discarded and not set.
					m_profileService.RetrieveAccountInfo
					(
						(ProfileData profileData) => 
						{
							if( profileData != null )
							{
								if( profileData.m_displayName != string.Empty )
								{
									PlayerPrefs.DeleteKey( k_keyProfileName );
									
									callback.SafeInvoke( true );
								}
								else
								{
									m_profileService.SetDisplayName
									(
										diplayName,
										(DisplayNameResult result) => 
										{
											if( result == DisplayNameResult.Success )
											{
												PlayerPrefs.DeleteKey( k_keyProfileName );
									
												callback.SafeInvoke( true );
											}
											else
											{
												callback.SafeInvoke( false );
											}
										}
									);
								}
							}
							else
							{
									// With no profile data, the local name is set, just as when
									// the account name is empty.
									m_profileService.SetDisplayName
									(
										diplayName,
										(DisplayNameResult result) => 
										{
											if( result == DisplayNameResult.Success )
											{
												PlayerPrefs.DeleteKey( k_keyProfileName );
									
												callback.SafeInvoke( true );
											}
											else
											{
												callback.SafeInvoke( false );
											}
										}
									);
							}
						},
						false
					);
				}
				else
				{
					// An empty stored name is deleted and counts as success.
					PlayerPrefs.DeleteKey( k_keyProfileName );
						
					callback.SafeInvoke( true );
				}
			}
			else
			{
				callback.SafeInvoke( true );
			}
		}
	}
}
