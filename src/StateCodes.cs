using UnityEngine;

public class StateCodes
{
    /// <summary>
    /// State codes are strings, matching the values written to saved progress.
    /// </summary>
    public const string OptionOne = "1";
    public const string OptionTwo = "2";
    public const string OptionThree = "3";
    public const string OptionFour = "4";
}
