using UnityEngine;
using System.IO;

public class DirectoryCopy
{

    public static bool CopyFiles(string sourcePath, string destinationPath, string endsWith = "", string appendToName = "")
    {
        string[] files = Directory.GetFiles(sourcePath);

        // Copy the files and overwrite destination files if they already exist.
        for (int i = 0; i < files.Length; i++)
        {
            if (files[i].EndsWith(endsWith))
            {
                File.Copy(files[i], destinationPath + files[i].Substring(sourcePath.Length) + appendToName, true);
            }
        }
        return true;
    }

    public static bool CopyDirectory(string sourcePath, string destinationPath, string endsWith = "", string appendToName = "")
    {
        DirectoryInfo source = new DirectoryInfo(sourcePath);
        DirectoryInfo destination = new DirectoryInfo(destinationPath);

        // Check if the source directory exists.
        if (source.Exists)
        {

            // Check if destination directory exists, and if not create it.
            if (!destination.Exists)
            {
                destination.Create();
            }

            // Copy all the files and overwrite if neccessary.
            if (CopyFiles(sourcePath, destinationPath, endsWith, appendToName))
            {
                // Copy all the sub-directories by recursively calling this same method.
                string[] subDirectories = Directory.GetDirectories(sourcePath);
                bool result = true;
                for (int i = 0; i < subDirectories.Length; i++)
                {
                    if (!CopyDirectory(subDirectories[i] + "/", destinationPath + subDirectories[i].Substring(sourcePath.Length) + "/", endsWith, appendToName))
                    {
                        result = false;
                    }
                }
                return result;
            }

        }
        return false;
    }

}
