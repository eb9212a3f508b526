/*
 * Runs the game's startup steps around the base startup director. Before base initialisation
 * starts, a one-time PlayFab login and identifier link runs unless the "Relinked_v02" flag is
 * stored. Both the success and error paths end in OnRelinked, which sets that flag and resumes
 * startup through the saved callback. After connecting, an online device without the "Migrated"
 * flag reads player user data again before the base connection step continues.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

using CoreFramework;
using FrameworkOverlay;
using PlayFab.Json;

namespace Trivialist
{
	///	Application director for all startup
	/// Handles login, connection, and other necessities
	/// Front end is loaded after this director hands over control to other directors
	public sealed class TrivialistStartupLocalDirector : StartupLocalDirector
	{
		/// <summary>
		/// While this flag is absent, ConnectionService does not allow offline play, and connecting
		/// triggers a fresh read of player data.
		/// </summary>
		private const string                                       k_keyMigrated = "Migrated";
		private const string	k_keyRelinked = "Relinked_v02";

		private ServerDataService   m_serverDataService;
		private MigrateAccountService m_migrateAccountService;
        private LocalNotificationService m_localNotificationService;

		/// <summary>
		/// Holds the resume action across the PlayFab callbacks, which do not carry it.
		/// </summary>
		private Action m_relinkAccountCallback;

		public TrivialistStartupLocalDirector() : base()
		{
		}

		protected override void OnRegisteringLocalServices()
		{
            m_migrateAccountService = m_serviceSupplier.RegisterService<MigrateAccountService>();
        }

        //=============================================================
        // INITIAL STATE / FIRST SEQUENCE
        //=============================================================

        protected override void StartInitialisedState()
		{
			m_connectionService = GlobalDirector.Service<ConnectionService>();
			m_connectionService.m_allowOffline = PlayerPrefs.HasKey( k_keyMigrated ); //For migration
			m_serverDataService = GlobalDirector.Service<ServerDataService>();
            m_localNotificationService = GlobalDirector.Service<LocalNotificationService>();

			// Base initialisation waits for the relink attempt. None of it runs until OnRelinked,
			// or the already-relinked path, calls back.
			TryLinkingNewLogin( 
                ()=>
                {
                    base.StartInitialisedState();

                    m_localNotificationService.ScheduleAppRetention();
                }
            );
		}

        protected override void OnLanguageLoaded()
        {
            base.OnLanguageLoaded();

            m_localNotificationService.ScheduleAppRetention();
        }

        //=============================================================
        // PLAYFAB NEW LOGINS / RELINKING
        //=============================================================


        protected override void OnSuccessfullyConnected()
		{
			// shouldContinue makes sure the base step runs once: either right away, or from
			// whichever user data callback fires.
			bool shouldContinue = true;

			if (	m_connectionService.m_isOnline
				&& 	!PlayerPrefs.HasKey( k_keyMigrated ) )
			{
				shouldContinue = false;

				m_serverDataService.SetUserCacheDirty();
			
				m_serverDataService.RetrievePlayerUserData
				( 
					(Dictionary<string,object> dictionary)=>
					{
						base.OnSuccessfullyConnected();
					},
					()=>
					{
						base.OnSuccessfullyConnected();
					}
				);
			}

			if( shouldContinue )
			{
				base.OnSuccessfullyConnected();
			}
		}

		private void TryLinkingNewLogin( System.Action callback )
		{
			// CreateAccount is false on every login, so a device without an existing account gets
			// an error, which still ends in OnRelinked.
			if( !PlayerPrefs.HasKey( k_keyRelinked ) )
			{
				m_relinkAccountCallback = callback;

				globals.GenerateUniqueDeviceID();

				string DUID = globals.m_UniqueDUID;

				string gameID = GameSettings.Instance().m_gameID;

				PlayFabSettings.TitleId = gameID;

				// Each platform logs in with one identifier and later links another. Android logs
				// in with SystemInfo.deviceUniqueIdentifier and links the advertising ID. iOS logs
				// in with globals.m_UniqueDUID and links SystemInfo.deviceUniqueIdentifier. Other
				// platforms do the same as iOS, using custom IDs.
				if( Application.platform == RuntimePlatform.Android )
				{
					LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
					{ 
						AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
						CreateAccount = false,
						TitleId = gameID
					};

					PlayFabClientAPI.LoginWithAndroidDeviceID( request, OnLoginSuccess, OnAndroidError );
				}
				else if( Application.platform == RuntimePlatform.IPhonePlayer )
				{
	                LoginWithIOSDeviceIDRequest request = new LoginWithIOSDeviceIDRequest()
	                { 
	                   DeviceId = DUID,
	                   CreateAccount = false,
	                   TitleId = gameID
	                };

					PlayFabClientAPI.LoginWithIOSDeviceID( request, OnLoginSuccess, OnError );	
				}
				else
				{
                    LoginWithCustomIDRequest request = new LoginWithCustomIDRequest()
                    { 
                       CustomId = DUID,
                       CreateAccount = false,
                       TitleId = gameID
                    };

                    PlayFabClientAPI.LoginWithCustomID( request, OnLoginSuccess, OnError );
				}
			}
			else
			{
                callback.SafeInvoke();
			}
		}
	
		/// <summary>
		/// Links the second identifier with ForceLink false. Both its success path and OnError
		/// reach OnRelinked.
		/// </summary>
		private void OnLoginSuccess(LoginResult loginResult)
		{		
			string adId = SystemInfo.deviceUniqueIdentifier;

			if(Application.platform == RuntimePlatform.Android)
			{
				DeviceUtils.RetrieveAdvertisingID
				(
					(string advertisingID) => 
					{
			            LinkAndroidDeviceIDRequest request = new LinkAndroidDeviceIDRequest()
			            { 
			                AndroidDeviceId = advertisingID, 
			                ForceLink = false 
			            };

						PlayFabClientAPI.LinkAndroidDeviceID(request, (LinkAndroidDeviceIDResult linkResult) => { OnRelinked(); }, OnError);	
					}
				);
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
	            LinkIOSDeviceIDRequest request = new LinkIOSDeviceIDRequest()
	            { 
	                DeviceId = adId, 
	                ForceLink = false 
	            };

		        PlayFabClientAPI.LinkIOSDeviceID(request, (LinkIOSDeviceIDResult linkResult) => { OnRelinked(); }, OnError);
			}
			else
			{
	            LinkCustomIDRequest request = new LinkCustomIDRequest()
	            { 
	                CustomId = adId, 
	                ForceLink = false 
	            };

				PlayFabClientAPI.LinkCustomID(request, (LinkCustomIDResult linkResult) => { OnRelinked(); }, OnError);
			}
		}

		/// <summary>
		/// Android only: a failed login with the system device ID is retried once with
		/// globals.m_UniqueDUID, and a second failure goes to OnError.
		/// </summary>
		private void OnAndroidError(PlayFabError error)
		{
			string gameID = GameSettings.Instance().m_gameID;

            LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
            { 
               AndroidDeviceId = globals.m_UniqueDUID,
               CreateAccount = false,
               TitleId = gameID
            };

			PlayFabClientAPI.LoginWithAndroidDeviceID( request, OnLoginSuccess, OnError );
		}

		/// <summary>
		/// Errors are logged and treated as finished, so the flag is set and startup continues;
		/// relinking is not tried again.
		/// </summary>
		private void OnError(PlayFabError error)
		{
			Debug.LogErrorFormat( "Relink account error: {0} - {1}", error.Error, error.ErrorMessage );

			OnRelinked();
		}

		/// <summary>
		/// The flag is stored before the callback runs, so a later start skips the PlayFab calls in
		/// TryLinkingNewLogin and resumes at once.
		/// </summary>
		private void OnRelinked()
		{
			PlayerPrefs.SetInt( k_keyRelinked, 1 );

			m_relinkAccountCallback.SafeInvoke();
		}
	}
}
