/*
 * Shows its GameObject only in debug builds and hides it otherwise, checked once on Awake.
 */
using UnityEngine;

namespace FrameworkOverlay
{
    public sealed class DebugComponent : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.SetActive( GameSettings.Instance().m_debugBuild );    
        }
    }
}
