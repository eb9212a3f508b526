/*
 * A progression service that keeps no data of its own. Saving produces an empty JsonDictionary,
 * loading ignores the dictionary it is given, and clearing has nothing to reset.
 * TrivialistGlobalDirector registers it at startup.
 */
using UnityEngine;
using System.Collections.Generic;

using CoreFramework;
using CoreFramework.Json;
using FrameworkOverlay;
using FrameworkOverlay.Json;

namespace Trivialist
{
    public sealed class GameProgressService : PlayerProgressionService
    {
        public GameProgressService()
        {
        }

        protected override Dictionary<string, object> SerializeInternal()
        {
            JsonDictionary jsonData = new JsonDictionary();

            return jsonData;
        }
        
		protected override void DeserializeInternal( Dictionary<string, object> jsonData )
		{		
		}

		protected override void ClearInternal()
		{		
		}
    }
}
