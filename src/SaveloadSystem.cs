/*
 * Writes and reads save slots, the shared system file and album screenshots under folders next to
 * the game's data path. Initialize must run first: it fetches the game data and quest systems that
 * header generation reads, creates the folders and loads the system file. A save writes a header
 * followed by the game data, quest and stage sections in that order. A load reads them back in the
 * same order and passes the header's version string to each system. World backup files are copied
 * alongside each slot on save and copied back on load.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class SaveloadSystem
{
	public SaveloadSystem(){}
	/// <summary>
	/// All paths sit one level above Application.dataPath; CheckSaveDirectory creates any that are
	/// missing.
	/// </summary>
	public string m_ScreenShotPath = Application.dataPath + "/../ScreenShot/";		
    public string		m_RootSavePath = Application.dataPath + "/../Save/";
    public string     m_GameSavePath = Application.dataPath + "/../Save/Game/";
    public string     m_AutoSavePath = Application.dataPath + "/../Save/Auto/";
    private GameDataSystem m_GameDataSystem = null;
    private QuestSystem m_QuestSystem = null;

    public bool m_AutoSave { get; set; }
    public bool m_Loading { get; set; }
    private int m_AutoSaveOldSlot = 0;

    public string m_Version;

    public void		Initialize()
    {
        m_GameDataSystem = EOA4Application.instance.m_GameDataSystem;
        m_QuestSystem = EOA4Application.instance.m_QuestSystem;
        m_AutoSave = true;
        m_Loading = false;
        CheckSaveDirectory();
        LoadSystemData();
    }

    /// <summary>
    /// Builds the header written at the front of every slot: the save date down to the day, a fixed
    /// game version string, and the current chapter, progress counters, zone, main story quest,
    /// round and stage.
    /// </summary>
    public SaveHeader GenerateSaveHeaderData()
    {
        SaveHeader SaveHeaderData = new SaveHeader();

        System.DateTime NowTime = new System.DateTime();
        NowTime = System.DateTime.Now;
        SaveHeaderData.m_SaveTime.m_Year = NowTime.Year;
        SaveHeaderData.m_SaveTime.m_Month = NowTime.Month;
        SaveHeaderData.m_SaveTime.m_Day = NowTime.Day;

        SaveHeaderData.m_GameVersion = "00002";
        SaveHeaderData.m_Chapter = m_GameDataSystem.Chapter;
        SaveHeaderData.m_ChapterPart = m_GameDataSystem.ChapterPart;
        SaveHeaderData.m_PlayTimes = m_GameDataSystem.PlayTimes;
        SaveHeaderData.m_ZoneGUID = m_GameDataSystem.nowNodeID;
        SaveHeaderData.m_QuestGUID = m_QuestSystem.GetCurrntMainStoryQuestGUID();
        SaveHeaderData.m_RoundID = m_GameDataSystem.RoundID;
        SaveHeaderData.m_StageID = m_GameDataSystem.stageID;
        return SaveHeaderData;
    }

    public void SetLoadHeaderData(SaveHeader saveHeader)
    {
    }
    // 作save
    public void Save(string name)
    {
        // With no party members nothing is written, and neither the system data nor the backups
        // are touched.
        if (EOA4Application.instance.m_GameDataSystem.roleList.Count == 0)
            return;

        try
        {
            // Section order here must match Load, since each system reads its own data straight
            // from the stream in turn.
            using(GameFileStream FileStream = GameFileStream.Create(name, GameFileFormat.Compress))
            {
                SaveHeader saveHeader = GenerateSaveHeaderData();	//Header的資料
                FileStream.WriteHeader(saveHeader);					//Header存進FileStream
                EOA4Application.instance.m_GameDataSystem.Save(FileStream, saveHeader.m_GameVersion);
                EOA4Application.instance.m_QuestSystem.Save(FileStream, saveHeader.m_GameVersion);
                EOA4Application.instance.m_StageSystem.Save(FileStream, saveHeader.m_GameVersion);
            }
        }
        catch(Exception e)
        {
            // On failure the error is logged and the method returns early, so the system file and
            // the backup copy are only written after a complete slot save.
            Debug.LogError("建立存檔失敗!!_"+name);
            Debug.LogError(e.Message);
            return;
        }
        SaveSystemData();
        CreateBackup(name);
    }

    public void Load(string name)
    {
        SaveHeader SaveHeaderData = new SaveHeader();

        // System data is refreshed from system.dat before the slot is read.
        LoadSystemData();

        using(GameFileStream FileStream = GameFileStream.Open(name, GameFileFormat.Compress))
        {
            object o = SaveHeaderData;
            // The header is read before Decompress, and its version string then goes to every
            // system loader.
            FileStream.ReadHeaderData(out o);
            SaveHeaderData = o as SaveHeader;						
            SetLoadHeaderData(SaveHeaderData);
            m_Version = SaveHeaderData.m_GameVersion;
            FileStream.Decompress();
            EOA4Application.instance.m_GameDataSystem.Load(FileStream, m_Version);
            EOA4Application.instance.m_QuestSystem.Load(FileStream, m_Version);
            EOA4Application.instance.m_StageSystem.Load(FileStream, m_Version);
        }
        // After the slot is applied, the slot's world backup replaces the shared backup file, and
        // then a new game starts from the loaded state.
        RestoreBackup(name);
        EOA4Application.instance.StartNewGameByLoad();
    }

    public void ReLoadDataByLoading()
    {

    }

    public SaveHeader LoadHeader(string name)
    {
        SaveHeader saveHeader = new SaveHeader();

        // Opens with the Normal format and reads only the header, without decompressing the rest
        // of the file.
        using(GameFileStream FileStream = GameFileStream.Open(name, GameFileFormat.Normal))
        {
            object o = saveHeader;
            FileStream.ReadHeaderData(out o);
            saveHeader = o as SaveHeader;			
        }

        return saveHeader;
    }

    // 檢查目錄有無存在
    public void CheckSaveDirectory()
    {
        if (!Directory.Exists(m_ScreenShotPath))
        {
            Directory.CreateDirectory(m_ScreenShotPath);
        }

        if(!Directory.Exists(m_RootSavePath))
        {
            Directory.CreateDirectory(m_RootSavePath);
        }

        if(!Directory.Exists(m_GameSavePath))
        {
            Directory.CreateDirectory(m_GameSavePath);
        }

        if(!Directory.Exists(m_AutoSavePath))
        {
            Directory.CreateDirectory(m_AutoSavePath);
        }
    }

    public string GetAutoSaveFileName()
    {
        return Path.Combine(m_AutoSavePath, "AutoSave.SAV");
    }

    public string GetBackupSaveFileName()
    {
        return Path.Combine(m_AutoSavePath, "BackupSave.SAV");
    }

    public string GetSaveFileName(int index)
    {
        // The index is zero-based while file names start at 1, so index 0 gives S001.SAV and index
        // 11 gives S012.SAV.
        string fileName = string.Format("S{0:000}", index + 1) + ".SAV";

        return Path.Combine(m_GameSavePath, fileName);
    }

    /// <summary>
    /// Returns the index of the slot file with the newest write time among indexes 0 to 120 (S001
    /// to S121). It returns 0 when no file exists. When two times are equal the lower index is
    /// kept, because the comparison is strict.
    /// </summary>
    public int GetSaveNewSlot()
    {
        SaveTime SaveFile = new SaveTime();
        DateTime NewestWriteTime = new System.DateTime();
        DateTime WriteTime;
        int SaveNewSlot = 0;
        string filepath;
        bool Condition = false;

        for(int i = 0; i <= 120; i ++)
        {
            filepath = GetSaveFileName(i);
            if(File.Exists(filepath))
            {
                WriteTime = File.GetLastWriteTime(filepath);
                // When slot 0 is missing, NewestWriteTime stays at the default DateTime, so the
                // first existing file found later takes the lead.
                if(i == 0)
                {
                    SaveNewSlot = 0;
                    NewestWriteTime = WriteTime;
                }
                else
                {
                    Condition = false;
                    if(WriteTime > NewestWriteTime)
                        Condition = true;
                    if(Condition == true)
                    {
                        SaveNewSlot = i;
                        NewestWriteTime = WriteTime;
                    }
                }
            }
            else
            {
                continue;
            }
        }

        return SaveNewSlot;
    }

    public SystemSaveHeader GenerateSystemSaveHeader()
    {
        return new SystemSaveHeader();
    }

    public void LoadSystemSaveHeaderData(SystemSaveHeader systemSaveHeader)
    {
    }

    public void LoadScreenShot(string name, Texture2D texture)
    {
        string filename = name;
        // Reads the whole file into memory and lets Texture2D.LoadImage decode it into the given
        // texture.
        FileStream FS = new FileStream(filename, FileMode.Open, FileAccess.Read);
        if (FS != null)
        {
            byte[] array = new byte[FS.Length];
            FS.Read(array, 0, (int)FS.Length);
            texture.LoadImage(array);
            FS.Dispose();
        }
    }

    
    /// <summary>
    /// Names the shot from the current time down to milliseconds and produces a full image plus a
    /// small one whose name ends in _s. It then waits for the capture coroutine to finish.
    /// </summary>
    public IEnumerator SaveAlbumScreenShot()
    {
        System.DateTime now = System.DateTime.Now;
        string name = now.Year.ToString();
        name += now.Month.ToString("00");
        name += now.Day.ToString("00");
        name += now.Hour.ToString("00");
        name += now.Minute.ToString("00");
        name += now.Second.ToString("00");
        name += now.Millisecond.ToString("000");

        string path = string.Format(m_ScreenShotPath  + "eoa4" + name + ".png");
        string path2 = string.Format(m_ScreenShotPath  + "eoa4" + name + "_s.png");
        yield return EOA4Application.instance.StartCoroutine(SaveFullAlbumScreenShot(path, path2));
        path = string.Format(m_ScreenShotPath  + "eoa4" + name + ".");
        yield return null;
    }

    public IEnumerator SaveFullAlbumScreenShot(string filename, string smallFilename)
    {
        // Waits for the screen capture to be prepared before writing the files and clearing the
        // capture.
        yield return EOA4Application.instance.StartCoroutine(EOA4Application.instance.BeginScreenShot(false));

        EOA4Application.instance.SaveScreenShot(filename, smallFilename);
        EOA4Application.instance.ClearScreenShot();
    }

    public IEnumerator SaveSmallAlbumScreenShot(string filename)
    {
        yield return EOA4Application.instance.StartCoroutine(EOA4Application.instance.BeginScreenShot(true));

        EOA4Application.instance.SaveScreenShot(filename);
        EOA4Application.instance.ClearScreenShot();
    }

    public void LoadAlbumScreenShot(string name, Texture2D texture)
    {
        string filename = name + ".png";
        FileStream FS = new FileStream(filename, FileMode.Open, FileAccess.Read);
        if (FS != null)
        {
            byte[] array = new byte[FS.Length];
            FS.Read(array, 0, (int)FS.Length);
            texture.LoadImage(array);
            FS.Dispose();
        }
    }

    public string LoadAlbumScreenShotText(string name)
    {
        string filename = name + ".txt";
        string text = string.Empty;

        // Only the first line of the text file is returned.
        StreamReader reader = File.OpenText(filename);

		if (reader != null)
		{
			text = reader.ReadLine();
			reader.Close();
		}

		return text;
    }

    public void SaveAlbumScreenShotText(string name, string text)
    {
        string filename = name + ".txt";
        
        StreamWriter writer = File.CreateText(filename);

        if (writer != null)
        {
            writer.Write(text);
            writer.Flush();
            writer.Close();
        }
    }

    public List<string> GetAlbumScreenShotFileList()
    {
        List<string> list = new List<string>();

        var fileList = Directory.GetFiles(m_ScreenShotPath);

        foreach(string filePath in fileList)
        {
            // Skips files without png in the path and skips the small _s.png copies, so each album
            // entry appears once.
            if (!filePath.Contains("png") || filePath.Contains("_s.png"))
                continue;

            // ChangeExtension with an empty extension leaves a trailing dot, which is then
            // removed. A path ending in shot.png becomes one ending in shot, the base name to
            // which the other album methods add .png, .txt or _s.png.
            string name = Path.ChangeExtension(filePath, string.Empty);
            name = name.Remove(name.Length - 1, 1);
            list.Add(name);
        }

        return list;
    }

    /// <summary>
    /// Deletes the full image, its text file and its small image, which all share the base name.
    /// </summary>
    public void DelAlbumScreenShot(string filename)
    {
        string name = filename + ".png";
        File.Delete(name);

        name = filename + ".txt";
        File.Delete(name);

        name = filename + "_s.png";
        File.Delete(name);
    }

    public void SaveSystemData()
    {
        // Holds progress shared across slots; the section order here must match LoadSystemData.
        string name = m_RootSavePath + "system.dat";
        using(GameFileStream FileStream = GameFileStream.Create(name, GameFileFormat.Compress))
        {
            SystemSaveHeader systemSaveHeader = GenerateSystemSaveHeader();
            FileStream.WriteSystemHeader(systemSaveHeader);
            EOA4Application.instance.m_AngelGuideSystem.Save(FileStream);
			EOA4Application.instance.m_HelpSystem.Save(FileStream);
			EOA4Application.instance.GlobalSave(FileStream);
        }
    }

    public void LoadSystemData()
    {
        string name = m_RootSavePath + "system.dat";
        // A missing system file is not an error; loading just leaves the systems as they are.
        if(!File.Exists(name))
            return;
        SystemSaveHeader systemSaveHeader = new SystemSaveHeader();
        using(GameFileStream FileStream = GameFileStream.Open(name, GameFileFormat.Compress))
        {
            object o = systemSaveHeader;
            FileStream.ReadHeaderData(out o);
            systemSaveHeader = o as SystemSaveHeader;                       
            LoadSystemSaveHeaderData(systemSaveHeader);
            FileStream.Decompress();
            EOA4Application.instance.m_AngelGuideSystem.Load(FileStream);
			EOA4Application.instance.m_HelpSystem.Load(FileStream);
			EOA4Application.instance.GlobalLoad(FileStream);
        }
    }

	/// <summary>
	/// Copies the shared BackupSave.SAV next to the slot with _World inserted before .SAV, so
	/// S003.SAV gets S003_World.SAV. Nothing is copied when saving to the backup file itself or
	/// when no backup exists.
	/// </summary>
	private void CreateBackup(string name)
	{
		string backupFile = GetBackupSaveFileName();

		if(backupFile == name) return;

		if(File.Exists(backupFile))
		{
			string worldFile = name.Insert(name.IndexOf(".SAV"), "_World");
			File.Copy(backupFile, worldFile, true);
		}
	}

	/// <summary>
	/// Reverse of CreateBackup: the slot's _World file, when present, overwrites the shared backup
	/// file. Loading the backup file itself is skipped.
	/// </summary>
	private void RestoreBackup(string name)
	{
		string backupFile = GetBackupSaveFileName();

        if (backupFile == name) return;

		string worldFile = name.Insert(name.IndexOf(".SAV"), "_World");

		if(File.Exists(worldFile))
		{
			File.Copy(worldFile, backupFile, true);
		}
	}
}
