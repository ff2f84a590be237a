using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorials. Each HelpN shows help record N (HelpDB) once: it marks the help as seen, plays
/// the help's story and writes system.dat. Bit i of TeachFlags is help GUID i+1; the help screen
/// (HelpState) lists the helps seen so far, and the system menu offers it once there is one.
/// </summary>
public class HelpSystem
{
    // The help screen reads help GUIDs 1 to 32.
    private const int MAX_HELP = 32;

    // The stages whose first player round shows the battle tutorials 1, 3, 4 and 6. The help
    // numbers follow the order the game reaches them in: 1 in the first battle, 2 and 7 after
    // quest 103 (which follows stage 102), 3 and 4 in the two battles after it, 5 at the end of
    // stage 207, and 6 after that.
    private const int HELP1_STAGE = 101;
    private const int HELP3_STAGE = 103;
    private const int HELP4_STAGE = 104;
    private const int HELP6_STAGE = 301;

    public BitArray TeachFlags;

    public void Initialize()
    {
        TeachFlags = new BitArray(MAX_HELP);
    }

    public void Help1(int stageGUID)
    {
        if (stageGUID == HELP1_STAGE)
            ShowHelp(1);
    }

    public void Help2()
    {
        ShowHelp(2);
    }

    public void Help3(int stageGUID)
    {
        if (stageGUID == HELP3_STAGE)
            ShowHelp(3);
    }

    public void Help4(int stageGUID)
    {
        if (stageGUID == HELP4_STAGE)
            ShowHelp(4);
    }

    public void Help5()
    {
        ShowHelp(5);
    }

    public void Help6(int stageGUID)
    {
        if (stageGUID == HELP6_STAGE)
            ShowHelp(6);
    }

    public void Help7()
    {
        ShowHelp(7);
    }

    public bool IsOpenTeachButton()
    {
        for (int i = 0; i < TeachFlags.Length; i++)
        {
            if (TeachFlags.Get(i))
                return true;
        }
        return false;
    }

    // The flags are kept in system.dat as one int, bit i for help GUID i+1.
    public void Save(GameFileStream fileStream)
    {
        int flags = 0;
        for (int i = 0; i < MAX_HELP; i++)
        {
            if (TeachFlags.Get(i))
                flags |= 1 << i;
        }
        fileStream.WriteInt(flags);
    }

    public void Load(GameFileStream fileStream)
    {
        int flags = fileStream.ReadInt();
        for (int i = 0; i < MAX_HELP; i++)
        {
            TeachFlags.Set(i, (flags & (1 << i)) != 0);
        }
    }

    void ShowHelp(int GUID)
    {
        if (TeachFlags.Get(GUID - 1))
            return;
        HelpDBF help = GameDataDB.HelpDB.GetData(GUID);
        if (help == null)
        {
            Debug.LogWarning("HelpDB has no help " + GUID);
            return;
        }
        TeachFlags.Set(GUID - 1, true);
        EventCommand.StoryUI(help.StoryID, false);
        EOA4Application.instance.m_SaveloadSystem.SaveSystemData();
    }
}
