/// <summary>
/// Level complete screen, shown by GameModeNormal.GameWin; its work is UILevelResult's.
/// </summary>
public class UILevelComplete : UILevelResult<UILevelComplete>
{
}
