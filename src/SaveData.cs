/*
 * Static wrapper over the default Easy Save 3 file for saving, loading with a fallback, checking
 * and deleting entries by key. The string constants are the key names for the stored entries.
 */
using System.Collections.Generic;
using System.Dynamic;

public static class SaveData
{
    public const string BtnStatesKey = "BtnStates";
    public const string LastStageKey = "LastStage";
    public const string ItemsKey ="Items";
    public const string SolvePzlsKey ="SolvePzls";
    public const string ChangedObjsKey="ChangedObjs";
    public const string HiddensKey = "Hiddens";
    public const string ShowsKey="Shows";
    public const string DestroysKey="Destroys";
    public const string ReplacesKey ="Replaces";

    public static void SaveValue<T>(string key,T value)
    {
        ES3.Save<T>(key,value);
    }



    public static void  RemoveKey(string key)
    {
         ES3.DeleteKey(key);
    }

    public static object LoadObject(string key,object value=null)
    {
        return  ES3.Load<object>(key,value);
    }

    /// <summary>
    /// Returns the supplied fallback, which is default(T) unless another is given, when the key is
    /// not saved.
    /// </summary>
    public static T LoadValue<T>(string key,T value= default(T))
    {
        return ES3.Load<T>(key,value);

    }

    public static  bool HasKey(string key)
    {
      return  ES3.KeyExists(key);

    }

    /// <summary>
    /// Checks that the save file exists first and returns without touching anything if it does not;
    /// otherwise it deletes each key in turn rather than deleting the file.
    /// </summary>
    public static void DeleteAllKeys()
    {
        if(!ES3.FileExists())
        {
            return;
        }


        IEnumerable<string> keys = ES3.GetKeys();
        foreach (var item in keys)
        {
            ES3.DeleteKey(item);
        }
       

    }

}
