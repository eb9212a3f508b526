/*
 * String constants for the overlay bank. All are const, so each value is compiled into the code
 * that uses it, and the empty constructor plays no part.
 */
namespace FrameworkOverlay
{
	public class OverlayBankIdentifiers
	{
		public const string k_currencyHint          = "Hint";
		public const string k_overlayBank           = "OverlayBank";                          
		public const string k_realMoney             = "RM";
		public const string k_keyConversion         = "Conversion";
		public const string k_keyBank               = "Bank";
		public const string k_currencyAP            = "AP";
		public const string k_currencyCredits       = "credits";
		
		public OverlayBankIdentifiers	()
		{
		}
	}
}
