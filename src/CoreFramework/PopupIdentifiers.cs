/*
 * String keys that name popups and toasts, kept in one class so that every caller uses the same
 * spelling. Every key except k_popupMoreGames is const, so its value is copied into calling code
 * at compile time. k_popupMoreGames is static readonly, so it is read at run time.
 */
using UnityEngine;

using FrameworkOverlay;
using FrameworkOverlay.Json;
using JetBrains.Annotations;

namespace CoreFramework
{
	/// <summary>
	/// Popup identifiers.
	/// </summary>
	public class PopupIdentifiers
	{	
		public const string		k_popupInfo 				= "PopupInfo";	
		public const string		k_popupQuestion 			= "PopupYesNo";
        public const string     k_toastAchievement          = "ToastAchievement";
        public const string     k_popupRate                 = "PopupRate";
        public const string     k_popupPrivacyNotice        = "PopupPrivacyNotice";
		public const string		k_popupConnecting 			= "PopupConnecting";
		public const string		k_popupAccountClash			= "PopupAccountClash";
		public const string		k_popupGameInvite			= "PopupGameInvite";
		public const string     k_popupGameNews             = "PopupGameNews";

		public static readonly string     k_popupMoreGames            = "PopupMoreGames";
	}
}
