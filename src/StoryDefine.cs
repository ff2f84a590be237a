/*
 * The story script's record and the values its fields take. A StoryDBF row is one step of a story:
 * who stands left, middle and right and who talks, the text, the box, the bust, the background,
 * music, sound and voice, and the next step (0 ends).
 */
using System;

public static class StoryDefine
{
    /// <summary>
    /// StoryDBF.EventType; 0 keeps the previous type.
    /// </summary>
    public enum EVENT_TYPE
    {
        SameAsPrevious = 0,
        SameAsDialogue1 = 1,
        SameAsDialogue2 = 2,
        SameAsStory = 3,
        SameAsBackground = 4,
    }

    /// <summary>
    /// StoryDBF.DialogueBoxType.
    /// </summary>
    public enum DIALOGUEBOX_TYPE
    {
        Generally = 0,
        Think = 1,
        Shout = 2,
    }

    /// <summary>
    /// StoryDBF.ShowBust; 0 keeps the previous one.
    /// </summary>
    public enum SHOWBUST_TYPE
    {
        SameAsPrevious = 0,
        Show = 1,
        Mark = 2,
    }

    /// <summary>
    /// StoryDBF.TalkRole; the same values as StoryDBF.TALK_ROLE.
    /// </summary>
    public enum TALKROLE_TYPE
    {
        Left = 0,
        Middle = 1,
        Right = 2,
        Unmanned = 3,
    }

    ///========================================================
    ///物件名稱:StoryDBF
    ///檔案名稱:Story.json
    ///所屬目錄:DBF/Json/
    ///========================================================
    public class StoryDBF : BaseDBF
    {
        public enum TALK_ROLE
        {
            LEFT = 0,
            MIDDLE = 1,
            RIGHT = 2,
        }

        public int EventType;
        public int TalkRole;
        public int DialogueBoxType;
        public int ShowBust;
        public int AutoPlay;
        public int StoryNote;
        public int NextEvent;
        public int LeftRole;
        public int MiddleRole;
        public int RightRole;
        public float BGShowTime;
        public string EventMusic;
        public string EventSound;
        public string OS;
        public string BackGround;
        public string BackGround2;
        public string Script;

        public StoryDBF() { }

        public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
        {
        }
    }
}
