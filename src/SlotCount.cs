/// <summary>
/// Zero is 0 and Two is set to 2, so each value matches its name.
/// </summary>
public enum SlotCount
{
    Zero,
    Two = 2
}
