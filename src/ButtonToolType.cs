/// <summary>
/// The tool buttons of the game views.
/// </summary>
public enum ButtonToolType
{
    HintButton,
    SeekButton,
    FindButton,
    RefreshButton,
    // The hint tool, under the name the tool popup reads.
    ShoudButton = HintButton,
}
