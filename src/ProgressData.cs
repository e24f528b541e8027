/*
 * Keeps saved progress in memory and mirrors it to SaveData: collected items, solved puzzles,
 * changed objects per stage, button states and the last stage. The static constructor loads each
 * collection once and uses an empty one when nothing is stored, so these fields are never null.
 * Adds, removals and object changes write their collection back at once, but button states are
 * written only by SaveBtnStates. Getters hand out the live collections, so edits made by callers
 * reach storage on the next write.
 */
using System.Collections.Generic;

public static class ProgressData
{
    
    private static List<string> ItemIDList;

    private static List<string> SolvedPzlsList;

    /// <summary>
    /// The outer key is a stage ID, and the inner map goes from object name to its change string;
    /// each write stores the whole nested dictionary.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> ChangedObjsDic;
    
    private static Dictionary<string, int> BtnStatesDic;

    static ProgressData()
    {
        LoadBtnStates();
        LoadList(ref ItemIDList, SaveData.ItemsKey);
        LoadList(ref SolvedPzlsList, SaveData.SolvePzlsKey);
        LoadChangedObjs();
    }

    private static void LoadChangedObjs()
    {
        ChangedObjsDic = SaveData.LoadValue<Dictionary<string, Dictionary<string, string>>>(SaveData.ChangedObjsKey, null);
        if (ChangedObjsDic == null)
        {
            ChangedObjsDic = new Dictionary<string, Dictionary<string, string>>();
        }
    }

    public static string GetLastStage()
    {
        return SaveData.LoadValue<string>(SaveData.LastStageKey, "");
    }

    public static void SetLastStage(string stage)
    {
        SaveData.SaveValue<string>(SaveData.LastStageKey, stage);
    }

    private static void LoadBtnStates()
    {
        BtnStatesDic = SaveData.LoadValue<Dictionary<string, int>>(SaveData.BtnStatesKey, null);
        if (BtnStatesDic == null)
        {
            BtnStatesDic = new Dictionary<string, int>();
        }
    }

    private static void LoadList(ref List<string> list, string key)
    {
        list = SaveData.LoadValue<List<string>>(key, null);
        if (list == null)
        {
            list = new List<string>();
        }
    }

    public static void SaveBtnStates()
    {
        SaveData.SaveValue<Dictionary<string, int>>(SaveData.BtnStatesKey, BtnStatesDic);
    }

    /// <summary>
    /// With isContinue false, the in-memory states are emptied before being returned, and nothing
    /// is written until SaveBtnStates is called.
    /// </summary>
    public static Dictionary<string, int> GetBtnStates(bool isContinue)
    {
        if (!isContinue)
        {
            BtnStatesDic.Clear();
        }
        return BtnStatesDic;
    }
    
    public static List<string> GetItems()
    {
        return ItemIDList;
    }
    
    public static List<string> GetSolvePzls()
    {
        return SolvedPzlsList;
    }
    
    /// <summary>
    /// Duplicates are ignored and cause no save, so the list behaves as an ordered set.
    /// </summary>
    public static void AddItem(string item)
    {
        if (!ItemIDList.Contains(item)) 
        {
            ItemIDList.Add(item);
            SaveData.SaveValue<List<string>>(SaveData.ItemsKey, ItemIDList);
        }
    }

    public static void RemoveItem(string item)
    {
        if (ItemIDList.Contains(item))
        {
            ItemIDList.Remove(item);
            SaveData.SaveValue<List<string>>(SaveData.ItemsKey, ItemIDList);
        }
    }

    public static void AddSolvePzl(string pzlID)
    {
        if (!SolvedPzlsList.Contains(pzlID)) 
        {
            SolvedPzlsList.Add(pzlID);
            SaveData.SaveValue<List<string>>(SaveData.SolvePzlsKey, SolvedPzlsList);
        }
    }

    /// <summary>
    /// Creates the stage's inner map on first use. A later change to the same object overwrites the
    /// earlier one: setting "door" to "open" and then "closed" keeps only "closed".
    /// </summary>
    public static void SetChangedObj(string stageID, string objectName, string change)
    {
        Dictionary<string, string> changedObjs;
        if (!ChangedObjsDic.TryGetValue(stageID, out changedObjs))
        {
            changedObjs = new Dictionary<string, string>();
            ChangedObjsDic[stageID] = changedObjs;
        }
        changedObjs[objectName] = change;
        SaveData.SaveValue<Dictionary<string, Dictionary<string, string>>>(SaveData.ChangedObjsKey, ChangedObjsDic);   
    }

    public static Dictionary<string, Dictionary<string, string>> GetChangedObjs()
    {
        return ChangedObjsDic;
    }

    /// <summary>
    /// Returns null for a stage with no recorded changes.
    /// </summary>
    public static Dictionary<string, string> GetChangedObjFields(string stageID)
    {
        Dictionary<string, string> changedObjs;
        if (!ChangedObjsDic.TryGetValue(stageID, out changedObjs))
        {
            return null;
        }
        return ChangedObjsDic[stageID];
    }
    
    /// <summary>
    /// The in-memory collections are emptied as well, because the static fields would otherwise
    /// keep the old progress after the stored keys are deleted.
    /// </summary>
    public static void ClearProgress()
    {
        ItemIDList.Clear();
        SolvedPzlsList.Clear();
        ChangedObjsDic.Clear();
        BtnStatesDic.Clear();
        SaveData.DeleteAllKeys();
    }
}
