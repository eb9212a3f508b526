/*
 * Shared string constants for metrics, grouped by prefix: event names, property names, parameter
 * keys and values, and a table that maps channel names to an acquisition source. All members are
 * static readonly, so callers read them at run time, and the empty constructor is not needed to
 * use them.
 */
using System.Collections.Generic;

namespace FrameworkOverlay
{
	public class MetricsIdentifiers
	{
		public MetricsIdentifiers ()
		{
		}
		
		/// <summary>
		/// Capitalised labels, unlike the lowercase strings of the k_event and k_key groups below.
		/// </summary>
		public static readonly string k_dailyReward     		= "Daily";
        public static readonly string k_hint                    = "Hint";
        public static readonly string k_levelUnlock             = "LevelUnlock";
        public static readonly string k_video                   = "Video";
        public static readonly string k_levelPack               = "LevelPack";
        
        public static readonly string k_propertyPlatform        = "Platform";
        public static readonly string k_propertyDebug           = "Debug";
        
        /// <summary>
        /// Event names are lowercase with underscores, and the text does not always match the
        /// constant name. For example, k_eventTutorialStart is "tutorial_begin" and k_eventFacebook
        /// is "login_facebook".
        /// </summary>
        public static readonly string k_eventShare              = "share";
        public static readonly string k_eventLevelStart         = "level_start";
        public static readonly string k_eventLevelEnd           = "level_end";
        public static readonly string k_eventLevelFail          = "level_fail";
        public static readonly string k_eventTutorialStart      = "tutorial_begin";
        public static readonly string k_eventTutorialDone       = "tutorial_complete";
        public static readonly string k_eventPurchase           = "purchase";
        public static readonly string k_eventPurchaseFail       = "purchase_fail";
        public static readonly string k_eventSource             = "source";
        public static readonly string k_eventSink               = "sink";
        public static readonly string k_eventCrossPromo         = "crosspromo";
        public static readonly string k_eventFacebook         	= "login_facebook";
        
        /// <summary>
        /// Parameter keys. Note that k_keyAmount holds "quantity" and k_keyItemType holds
        /// "item_category".
        /// </summary>
        public static readonly string k_keyLevel                = "level";
        public static readonly string k_keyScore                = "score";
        public static readonly string k_keyCurrency             = "currency";
        public static readonly string k_keyAmount               = "quantity";
        public static readonly string k_keyItemType             = "item_category";
        public static readonly string k_keyItemName             = "item_name";
        public static readonly string k_keyItemID               = "item_id";
        public static readonly string k_keyReason               = "reason";
        
        public static readonly string k_valueAchievement        = "achievement";
        public static readonly string k_valueConversion         = "conversion";
        public static readonly string k_valueGameplay           = "gameplay";
        public static readonly string k_valueReward             = "reward";
        /// <summary>
        /// Booleans are given as the lowercase text "true" and "false", not as bool values.
        /// </summary>
        public static readonly string k_valueTrue               = "true";
        public static readonly string k_valueFalse              = "false";
        
        public static readonly string k_acquisitionGoogleAds    = "GoogleAds";
        public static readonly string k_channelDisplay          = "Display";
        public static readonly string k_channelYouTube          = "YouTube";
        
        /// <summary>
        /// Both listed channels map to k_acquisitionGoogleAds, so looking up "YouTube" gives
        /// "GoogleAds". A channel that is not listed is absent: the indexer throws
        /// KeyNotFoundException for it, and TryGetValue returns false.
        /// </summary>
        public static readonly Dictionary<string, string> k_channelsToAcquisition = new Dictionary<string, string>
        {
            { k_channelDisplay, k_acquisitionGoogleAds },
            { k_channelYouTube, k_acquisitionGoogleAds },
        };
	}
}
