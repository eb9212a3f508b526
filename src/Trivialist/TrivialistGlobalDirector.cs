/*
 * Adds the game's settings and progress services on top of those the base director registers. The
 * base call comes first, so its services are in place before these two are added.
 */
using UnityEngine;

using CoreFramework;
using FrameworkOverlay;

namespace Trivialist
{
    public sealed class TrivialistGlobalDirector : OverlayGlobalDirector
    {
        private const string k_startupScene = "Startup";
			
		public TrivialistGlobalDirector() : base()
		{
		}

		protected override void OnStartAddServicesState()
		{
			base.OnStartAddServicesState();

			m_serviceSupplier.RegisterService<TrivialistSettingsService>();
			m_serviceSupplier.RegisterService<GameProgressService>();

			MetricsService metricsService = m_serviceSupplier.GetService<MetricsService>();
			
		}
	}
}
