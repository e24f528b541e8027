/*
 * String codes for object states; AnimObjCtrl records Destroyed through
 * ProgressData.SetChangedObj.
 */
using UnityEngine;

public class StateCodes
{
    public const string Destroyed = "1";
    public const string Shown = "2";
    public const string Hidden = "3";
    public const string ImageReplaced = "4";
}
