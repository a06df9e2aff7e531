/*
 * Keeps the player's UserState and saves it as encrypted JSON in the app's persistent data folder.
 * Awake looks up the DataManager and loads the file, falling back to a fresh state when the file
 * is missing or cannot be read. Each property setter writes the whole state back right away, so
 * every change, including each GoNextRound, costs a file write. The OwnedMapSets getter adds
 * default when it is missing, and UnlockMapSetsIfPossible grants iceland once the rank class
 * reaches Silver.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UserStateManager : MonoBehaviour
{

    private static readonly string FILENAME = "userdata";

    /// <summary>
    /// Null until Load runs in Awake, so any property access before that throws.
    /// </summary>
    private UserState state;

    public bool printLogOnSave;

    private DataManager dataManager;

    public string PlayerName
    {
        get { return state.name; }
        set
        {
            state.name = value;
            Save();
        }
    }
    public int StageIndex
    {
        get { return state.stageIndex; }
        set
        {
            state.stageIndex = value;
            Save();
        }
    }

    public int RankPoint
    {
        get { return state.rankPoint; }
        set
        {
            state.rankPoint = value;
            Save();
        }
    }

    public int WinCount
    {
        get { return state.winCount; }
        set
        {
            state.winCount = value;
            Save();
        }
    }

    public int AdPlayCount
    {
        get { return state.adPlayCount; }
        set
        {
            state.adPlayCount = value;
            Save();
        }
    }

    public int KillCount
    {
        get { return state.killCount; }
        set
        {
            state.killCount = value;
            Save();
        }
    }

    public RankingClass RankingClass
    {
        // Worked out from RankPoint through the DataManager ranking table each time rather than
        // stored.
        get { return dataManager.GetRanking(RankPoint).clazz; }
    }

    public List<string> OwnedMapSets
    {
        get
        {
            // This addition changes the list in memory without saving; it reaches the file on the
            // next Save.
            if (!state.ownedMapSets.Contains("default"))
                state.ownedMapSets.Add("default");

            return state.ownedMapSets;
        }
    }


    private void Awake()
    {
        dataManager = ServiceLocator.GetService<DataManager>();
        Load();
    }

    public void GoNextRound()
    {
        // Goes through the StageIndex setter, so it also saves.
        StageIndex++;
    }

    public bool IsOwnedMapSet(string mapSetName)
    {
        if (mapSetName == "default")
            return true;

        return OwnedMapSets.Contains(mapSetName);
    }

    /// <summary>
    /// The same list object is returned on every call, and the next call clears it.
    /// </summary>
    private List<string> cachedUnlockedMapSets = new List<string>();

    public List<string> UnlockMapSetsIfPossible()
    {
        cachedUnlockedMapSets.Clear();

        if (!OwnedMapSets.Contains("iceland"))
        {
            // Relies on the RankingClass order: Silver, Gold, Diamond and Master all qualify.
            if (dataManager.GetRanking(RankPoint).clazz >= RankingClass.Silver)
            {
                OwnedMapSets.Add("iceland");
                cachedUnlockedMapSets.Add("iceland");
            }
        }

        // Writes the file only when something was unlocked.
        if (cachedUnlockedMapSets.Count > 0)
            Save();

        return cachedUnlockedMapSets;
    }

    public void Save()
    {
        var json = JsonUtility.ToJson(state);
        var path = Application.persistentDataPath + "/" + FILENAME;
        File.WriteAllBytes(path, CryptoUtils.EncryptStringToBytes(json));
        Debug.Log("Save");
        if (printLogOnSave)
            Debug.Log(json);
    }

    private void Load()
    {
        var path = Application.persistentDataPath + "/" + FILENAME;
        if (File.Exists(path))
        {
            try
            {
                byte[] encryptedJson = File.ReadAllBytes(path);
                string decryptedJson = CryptoUtils.DecryptStringFromBytes(encryptedJson);
                state = JsonUtility.FromJson<UserState>(decryptedJson);
            }
            catch (System.Exception e)
            {
                // A read, decrypt or parse failure is only printed and leaves state null, which
                // the check below handles.
                print(e);
            }
        }
        // Covers both a missing file and a failed load; either way play starts from defaults, and
        // the next Save overwrites the old file.
        if (state == null)
            state = new UserState();
    }


}
