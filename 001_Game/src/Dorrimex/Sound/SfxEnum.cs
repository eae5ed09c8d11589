/*
 * Clip names that SfxManager loads from Resources by name. The game names no clip this way (its
 * clips are the AudioClip fields of SoundSetting), so the list is empty.
 */
namespace Dorrimex.Sound
{
    public enum SfxEnum
    {
    }
}
