/// <summary>
/// The tool buttons of the game views.
/// </summary>
public enum ButtonToolType
{
    HintButton,
    SeekButton,
    FindButton,
    RefreshButton,
}
