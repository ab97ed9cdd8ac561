/*
 * Keeps two string tables saved with ES3: system data by ID, and temp data by slot and then ID,
 * each value stored as Json.NET text. Initialize queues the load on CommandHandler with
 * AddToQueue; when it completes, InitDone is set and OnInitDone raised. Until then both
 * dictionaries are null, so the accessors are usable only after init. Each setter skips unchanged
 * values and otherwise saves its whole table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

public class SQLHandler : IInitializable
{
    [Inject] private CommandHandler _ch;

    public static SQLHandler Instance { get; private set; }

    [Serializable]
    public class Settings
    {
        public string SystemDataTableName;
        public string TempDataTableTitle;
    }

    [Serializable]
    public class SystemSQLTitles
    {
        public string ExistTempDataSlotsTitle;
        public string ADLocationCodeTitle;
        public string BackgroundMusicVolumeTitle;
        public string EffectSoundVolumeTitle;
    }

    private readonly Settings _settings;
    public readonly SystemSQLTitles SystemTitles;

    private Dictionary<string, string> SystemDataDic;
    private Dictionary<int, Dictionary<string, string>> TempDataDic;

    public bool InitDone { get; private set; }

    public static event Action OnInitDone;

    private ES3Settings es3Setting;

    public SQLHandler(Settings settings, SystemSQLTitles systemTitles)
    {
        _settings = settings;
        SystemTitles = systemTitles;
        es3Setting = new ES3Settings();
        Instance = this;
    }

    public void Initialize()
    {
        _ch.ExecuteCommand(
            Observable.FromMicroCoroutine(_ => InitCoroutine())
                .DoOnCompleted(() =>
                {
                    Debug.Log("SaveHandler Init Done");
                    // InitDone is true before OnInitDone is raised, so handlers that check it see
                    // the tables ready.
                    InitDone = true;
                    OnInitDone?.Invoke();
                }).AsObservable(),
            CommandHandler.ExecuteType.AddToQueue);
    }

    private IEnumerator InitCoroutine()
    {
        // A missing key loads as an empty dictionary, so a first run starts with empty tables.
        SystemDataDic = ES3.Load<Dictionary<string, string>>(_settings.SystemDataTableName,
            new Dictionary<string, string>(),es3Setting);
        GetSystemData(SystemTitles.ExistTempDataSlotsTitle, new List<int>());
        TempDataDic = ES3.Load<Dictionary<int, Dictionary<string, string>>>(_settings.TempDataTableTitle,
            new Dictionary<int, Dictionary<string, string>>(),es3Setting);
        
        // The coroutine ends at its first step, so the loads run synchronously once the command is
        // subscribed.
        yield break;
    }

    #region SystemData Function

    public void SetSystemData<T>(string ID, T value)
    {
        string data = Newtonsoft.Json.JsonConvert.SerializeObject(value);
        if (SystemDataDic.ContainsKey(ID))
        {
            // Values are compared by their JSON text, so setting the same value again writes
            // nothing.
            if (SystemDataDic[ID] == data)
                return;
            SystemDataDic[ID] = data;
        }
        else
            SystemDataDic.Add(ID, data);

        // The whole dictionary is written on every change.
        ES3.Save(_settings.SystemDataTableName, SystemDataDic,es3Setting);
    }

    public T GetSystemData<T>(string ID, T defaltValue)
    {
        if (SystemDataDic.ContainsKey(ID))
        {
            string data = SystemDataDic[ID];
            // The stored JSON is read back as T, so the caller's T has to match the type that was
            // saved.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(data);
        }
        else
            return defaltValue;
    }

    #endregion

    #region TempData Function

    public void SetTempData<T>(string ID, T value, int slotID = 0)
    {
        string data = Newtonsoft.Json.JsonConvert.SerializeObject(value);
        if (!TempDataDic.ContainsKey(slotID))
        {
            TempDataDic.Add(slotID, new Dictionary<string, string>());
            // A new slot rewrites the slot list in system data, as the JSON of an int list of the
            // current keys.
            SetSystemData(SystemTitles.ExistTempDataSlotsTitle, TempDataDic.Keys.ToList());
        }

        if (TempDataDic[slotID].ContainsKey(ID))
        {
            if (TempDataDic[slotID][ID] == data)
                return;
            TempDataDic[slotID][ID] = data;
        }
        else
            TempDataDic[slotID].Add(ID, data);

        ES3.Save(_settings.TempDataTableTitle, TempDataDic,es3Setting);
    }

    public T GetTempData<T>(string ID, T defaltValue, int slotID = 0)
    {
        if (TempDataDic.ContainsKey(slotID))
            if (TempDataDic[slotID].ContainsKey(ID))
            {
                string data = TempDataDic[slotID][ID];
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(data);
            }

        // A missing slot and a missing ID both give the default.
        return defaltValue;
    }

    public void DeleteTempData(int slotID = 0)
    {
        if (TempDataDic.ContainsKey(slotID))
        {
            TempDataDic.Remove(slotID);
            // The slot list is saved without the removed slot before the temp table is.
            SetSystemData(SystemTitles.ExistTempDataSlotsTitle, TempDataDic.Keys.ToList());
            ES3.Save(_settings.TempDataTableTitle, TempDataDic,es3Setting);
        }
    }

    public void DeleteAllTempData()
    {
        // Keys are copied first because DeleteTempData removes entries, which would break
        // enumeration of the live key collection.
        foreach (int slot in TempDataDic.Keys.ToList())
        {
            DeleteTempData(slot);
        }
    }

    public void DeleteAllData()
    {
        // Each slot deletion rewrites the slot list; clearing the system table afterwards drops
        // that list too, and the empty table is saved.
        DeleteAllTempData();
        SystemDataDic.Clear();
        ES3.Save(_settings.SystemDataTableName, SystemDataDic,es3Setting);
    }

    #endregion
}
