/*
 * Wraps Unity's PlayerPrefs under the same class name. Reads are passed through, and each write
 * records its key and type in Everything, which Save stores as a pref of its own. Every set or
 * delete is also sent to App42Manager when it is in use and the loaded scene is not IntroScene.
 * Otherwise the change is queued in toSave or toDelete and sent on the next set or delete that
 * reaches it. Keys containing "_ignore_" are never sent or queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerPrefs {
	/// <summary>
	/// Pending remote writes, holding the latest value per key; created on first use.
	/// </summary>
	private static Dictionary<string, System.Object> toSave;
    /// <summary>
    /// Pending remote deletes, with no duplicates; a later set of the same key removes its entry.
    /// </summary>
    private static List<string> toDelete;

    /// <summary>
    /// Registry of written keys as "key|type" entries joined by "#", for example
    /// "score|int#name|string".
    /// </summary>
    public static string Everything = string.Empty;

    public static float GetFloat(string s) => UnityEngine.PlayerPrefs.GetFloat(s);

	public static int GetInt(string s) => UnityEngine.PlayerPrefs.GetInt(s);

	public static string GetString(string s) => UnityEngine.PlayerPrefs.GetString(s);


	public static void SetFloat(string s, float val)
    {
        UnityEngine.PlayerPrefs.SetFloat(s, val);

        // Adds the entry only the first time the key is set as a float, so setting it again does
        // not grow the registry.
        if (!Everything.Contains(s + "|float"))
        {
            if (Everything != string.Empty)
            {
                Everything += "#";
            }
            Everything += s + "|float";
        }

        CheckOnlineSave(s, val);
    }

    public static void SetInt(string s, int val)
    {
        UnityEngine.PlayerPrefs.SetInt(s, val);

        if (!Everything.Contains(s + "|int"))
        {
            if (Everything != string.Empty)
            {
                Everything += "#";
            }
            Everything += s + "|int";
        }

        CheckOnlineSave(s, val);
    }

    public static void SetString(string s, string val)
    {
        UnityEngine.PlayerPrefs.SetString(s, val);

        if (!Everything.Contains(s + "|string"))
        {
            if (Everything != string.Empty)
            {
                Everything += "#";
            }
            Everything += s + "|string";
        }

        CheckOnlineSave(s, val);
    }

    public static void Save()
    {
        // The registry is saved under a key containing "_ignore_", so CheckOnlineSave would never
        // send it. It is written before Unity's prefs are flushed to disk.
        UnityEngine.PlayerPrefs.SetString("Everything_ignore_", Everything);
        UnityEngine.PlayerPrefs.Save();
    }

    public static bool HasKey(string s) => UnityEngine.PlayerPrefs.HasKey(s);

	public static void DeleteKey(string s)
    {
        UnityEngine.PlayerPrefs.DeleteKey(s);
        CheckOnlineDelete(s);

    }

    /// <summary>
    /// Clears only the local prefs. Everything and the remote queues are not touched.
    /// </summary>
    public static void DeleteAll() => UnityEngine.PlayerPrefs.DeleteAll();

    private static void CheckOnlineSave(string s, System.Object val)
    {
        if (s.Contains("_ignore_"))
        {
            return;
        }
        if (toDelete != null)
        {
            // A new value replaces any pending delete of the same key.
            toDelete.Remove(s);
        }
        try
        {
            // Any exception on the remote path is swallowed, and the value falls through to the
            // queue.
            if (App42Manager.Instance != null && App42Manager.Instance.InUsage && Application.loadedLevelName != "IntroScene")
            {
                // Queued values are sent before the current one, and then the queue is cleared.
                if (toSave != null && toSave.Count > 0)
                {
                    foreach (KeyValuePair<string, System.Object> keyVal in toSave)
                    {
                        App42Manager.Instance.SetValue(keyVal.Key, keyVal.Value);
                    }
                }
                App42Manager.Instance.SetValue(s, val);
                if (toSave != null)
                {
                    toSave.Clear();
                }
                return;
            }

        }
        catch
        {
        }
        if (toSave == null)
        {
			toSave = new Dictionary<string, System.Object>();
		}
        // The queue keeps only the latest value per key. Example: setting "a" to 1 and then 2
        // while offline later sends just 2.
        if (!toSave.ContainsKey(s))
        {
			toSave.Add(s, val);
			
		}
        else
        {
			toSave[s] = val;
			
		}


	}

    private static void CheckOnlineDelete(string s)
    {
        if (s.Contains("_ignore_"))
        {
            return;
        }
        try
        {
            if (App42Manager.Instance != null && App42Manager.Instance.InUsage && Application.loadedLevelName != "IntroScene")
            {
                // The current key is deleted remotely first, then every queued delete is sent.
                App42Manager.Instance.DeleteValue(s);


                if (toDelete != null && toDelete.Count > 0)
                {
                    foreach (string delKey in toDelete)
                    {
                        App42Manager.Instance.DeleteValue(delKey);
                    }
                }
                if (toDelete != null)
                {
                    toDelete.Clear();
                }
                return;
            }
        }
        catch
        {
        }

        if (toDelete == null)
        {
            toDelete = new List<string>();
        }

        if (!toDelete.Contains(s))
        {
            toDelete.Add(s);
        }
    }
}
