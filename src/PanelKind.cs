/// <summary>
/// Six panel kinds, numbered 0 to 5 in declaration order.
/// </summary>
public enum PanelKind
{
    MessagePanel,
    EnterPanel,
    TipPanel2Button,
    ItemInfoPanel,
    ItemPanel,
    HintPanel
}
