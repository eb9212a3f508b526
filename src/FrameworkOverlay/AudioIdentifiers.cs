/*
 * String keys for the music and sound-effect audio types and the button-press sound.
 */
namespace FrameworkOverlay
{
    public class AudioIdentifiers
    {
        public const string k_typeMusic = "Music";
        public const string k_typeSFX = "SFX";

        public const string k_buttonPressed = "ButtonPressed";
    }
}
