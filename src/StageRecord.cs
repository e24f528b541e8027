/// <summary>
/// Holds a single public Label string and nothing else.
/// </summary>
public class StageRecord {
    public string Label;
}
