/*
 * The sound channels. Each name is also the prefix of the channel's exposed mixer volume
 * parameter, so SfxType.BGM drives "BGMVolume".
 */
namespace Dorrimex.Sound
{
    public enum SfxType
    {
        Master,
        BGM,
        BGS,
        SE,
        ME,
        Voice,
    }
}
