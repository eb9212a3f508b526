/*
 * Settings with a multiplayer poll timer of 120 and Facebook invites off by default. LoadSettings
 * changes only the timer, and only when its key is present; if the key is missing, the current
 * value stays.
 */
using System.Collections.Generic;

using CoreFramework;
using FrameworkOverlay;

namespace Trivialist
{
	public sealed class TrivialistSettingsService : SettingsService
	{
		public float	m_multiplayerPollTimer { get; private set; }
		
		private const string 	                k_keyMultiplayerPollTimer = "MultiplayerPollTimer";
		
		public TrivialistSettingsService() : base()
		{
			m_multiplayerPollTimer = 120.0f;
			m_facebookInvitesEnabled = false;
		}

		protected override void LoadSettings( Dictionary<string, object> jsonData )
		{
			if ( jsonData.ContainsKey( k_keyMultiplayerPollTimer ) )
			{
				m_multiplayerPollTimer = jsonData.GetFloat( k_keyMultiplayerPollTimer );
			}
		}
	}
}
