/// <summary>
/// Level complete screen for a level won with no step left over (GameModeNormal.GameWin); it works
/// as UILevelComplete and its prefab adds the share button.
/// </summary>
public class UILevelShare : UILevelResult<UILevelShare>
{
}
