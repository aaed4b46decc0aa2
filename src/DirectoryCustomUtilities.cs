/*
 * Converts paths between absolute and relative form against a parent path, which defaults to the
 * project root derived from Application.dataPath. Both conversions strip leading separators, split
 * on the separator character, rebuild the result one segment at a time, inserting a separator only
 * when the last character isn't one, and trim trailing separators.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DirectoryCustomUtilities
{
    /// <summary>
    /// Project root, taken from the Assets folder path without its trailing "/Assets". Example:
    /// "C:/Game/Assets" gives "C:/Game".
    /// </summary>
    public static string ParentPath
    { 
        get
        {
            string dataPath = Application.dataPath;
            return dataPath.EndsWith("/Assets") ? dataPath.Remove(dataPath.Length - "/Assets".Length) : dataPath;
        }
    }

    public static string AbsolutePathToRelative(string absolutePath, char splitCharacter = '/', string parentPath = null)
    {
        if(parentPath == null)
        {
            parentPath = ParentPath;
        }

        // Leading separators are removed from both paths so a rooted and an unrooted path split
        // into the same segments.
        while (absolutePath.Length > 0 && absolutePath[0] == splitCharacter)
        {
            absolutePath = absolutePath.Remove(0, 1);
        }

        while (parentPath.Length > 0 && parentPath[0] == splitCharacter)
        {
            parentPath = parentPath.Remove(0, 1);
        }

        string[] stringFolderParent = parentPath.Split(splitCharacter);
        string[] stringFolderAbsolutePath = absolutePath.Split(splitCharacter);

        // Matching can only run as far as the shorter path has segments.
        int lessLength = Mathf.Min(stringFolderAbsolutePath.Length, stringFolderParent.Length);

        int similarFolders = 0;

        // Counts leading segments that match exactly, case included, stopping at the first
        // difference.
        for (int i = 0; i < lessLength; i++)
        {
            if (stringFolderParent[i] != stringFolderAbsolutePath[i])
            {
                break;
            }
            similarFolders++;
        }

        string response = "";

        for (int i = similarFolders; i < stringFolderParent.Length; i++)
        {
            // One ".." per parent segment left over; empty segments, as from a trailing separator,
            // are skipped, so "C:/Game/" counts like "C:/Game".
            if (i < stringFolderParent.Length && stringFolderParent[i] != "")
            {
                response += ".." + splitCharacter;
            }
        }

        // Parent "C:/Game/Sub" and path "C:/Game/Other/x" share two segments, leave one "..", and
        // give "../Other/x"; a path equal to the parent gives an empty string.
        for (int i = similarFolders; i < stringFolderAbsolutePath.Length; i++)
        {
            if (response.Length > 0 && response[response.Length - 1] != splitCharacter)
            {
                response += splitCharacter;
            }
            response += stringFolderAbsolutePath[i];
        }
        while (response.Length > 0 && response[response.Length - 1] == splitCharacter)
        {
            response = response.Remove(response.Length - 1);
        }

        return response;
    }

    public static string AbsolutePathToRelative(string absolutePath, string parentPath)
    {
        return AbsolutePathToRelative(absolutePath, '/', parentPath);
    }

    /// <summary>
    /// Each leading ".." drops the last parent segment, stopping at the root without error. Later
    /// ".." segments are copied as they are. The result starts with a separator when parentPath does. Example:
    /// parent "C:/Game/Sub" and path "../Other/x" give "C:/Game/Other/x".
    /// </summary>
    public static string RelativePathToAbsolute(string relativePath, char splitCharacter = '/', string parentPath = null)
    {
        if(parentPath == null)
        {
            parentPath = ParentPath;
        }

        while (relativePath.Length > 0 && relativePath[0] == splitCharacter)
        {
            relativePath = relativePath.Remove(0, 1);
        }

        // Whether the parent began with a separator is recorded before stripping, so the rebuilt
        // result can start with one again.
        bool rooted = parentPath.Length > 0 && parentPath[0] == splitCharacter;
        while (parentPath.Length > 0 && parentPath[0] == splitCharacter)
        {
            parentPath = parentPath.Remove(0, 1);
        }

        List<string> stringFolderParent = parentPath.Split(splitCharacter).ToList();
        string[] stringFolderRelativePath = relativePath.Split(splitCharacter);

        int backwardsFolders = 0;
        for (int i = 0; i < stringFolderRelativePath.Length; i++)
        {
            if (stringFolderRelativePath[i] != "..")
            {
                break;
            }
            backwardsFolders++;
            if(stringFolderParent.Count > 0)
            {
                stringFolderParent.RemoveAt(stringFolderParent.Count - 1);
            }
        }

        string response = rooted ? splitCharacter.ToString() : "";

        for (int i = 0; i < stringFolderParent.Count; i++)
        {
            if (response.Length > 0 && response[response.Length - 1] != splitCharacter)
            {
                response += splitCharacter;
            }
            response += stringFolderParent[i];
        }

        // Starts after the consumed ".." segments so they are not copied into the result.
        for (int i = backwardsFolders; i < stringFolderRelativePath.Length; i++)
        {
            if (response.Length > 0 && response[response.Length - 1] != splitCharacter)
            {
                response += splitCharacter;
            }
            response += stringFolderRelativePath[i];
        }

        // Trailing separators are trimmed, so a relative path ending in one, or a parent reduced
        // to nothing, leaves no dangling separator.
        while (response.Length > 0 && response[response.Length - 1] == splitCharacter)
        {
            response = response.Remove(response.Length - 1);
        }

        return response;
    }

    public static string RelativePathToAbsolute(string relativePath, string parentPath)
    {
        return RelativePathToAbsolute(relativePath, '/', parentPath);
    }
}
