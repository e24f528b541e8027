/*
 * Shared constants and static state: action names, a placeholder symbol, delimiter characters, a
 * string-to-count map and a bit-flag set. StateFlags keeps one static int. AddFlags ORs bits into
 * it, Clear masks them out, and the properties test them. For example, after adding FlagFirst and
 * FlagSecond, stateFlag is 3, both checks are true and IsEmpty is false.
 */
using System.Collections.Generic;

public class ActionNames
{
    public const string UseItem = "UseItem";
    public const string Wait = "Wait";
}

public class Placeholders
{
    public const string UnknownSymbol = "?";
}

public class Delimiters
{
    public const char DashChar = '-';
    public const char SemicolonChar = ';';
    public const char CommaChar = ',';
}

public class Registry
{
    public static Dictionary<string, int> countMap = new Dictionary<string, int>();
}

public class StateFlags
{
    private static int stateFlag; // 位标记
    public const int FlagNone = 0;
    public const int FlagFirst = 1 << 0;
    public const int FlagSecond = 1 << 1;
    
    public static void AddFlags(int state)
    {
        stateFlag |= state;
    }

    /// <summary>
    /// Turns each given bit off; a bit that is not set stays off.
    /// </summary>
    public static void Clear(int state)
    {
        stateFlag &= ~state;
    }

    public static bool IsEmpty
    {
        get
        {
            return stateFlag == FlagNone;
        }
    }
    
    public static bool HasSecondFlag
    {
        get
        {
            return (stateFlag & FlagSecond) == FlagSecond;
        }
    }

    public static bool HasFirstFlag
    {
        get
        {
            return (stateFlag & FlagFirst) == FlagFirst;
        }
    }
}
