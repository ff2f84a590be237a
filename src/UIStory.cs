/*
 * Drives an in-game story player that steps through story records fetched by GUID from
 * GameDataDB.StoryDB, each naming the next GUID to show. BeginStory loads the first record, and
 * LoadStoryDBF applies each record: audio, role portraits, the speaker and one of four pages
 * (scrolling story text, bare background, full dialogue, or top/bottom dialogue). Advancing is
 * gated by the shared isFinishEnd flag, which LoadNextStory waits on; ManualLoadNextStory, the
 * timed AutoLoadNextStory coroutine and the story text's fade-out tween each set it. Update counts
 * down the cooldown and shows the continue cursor once typing has finished. Background and
 * portrait changes cross-fade through temporary clones, and three wink coroutines keep blinking
 * the side portraits while the UI stays visible.
 */
using System.Collections;
using UnityEngine;

internal class UIStory : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIStory";

	public UIPanel pageDialogue1;

	public UIPanel pageDialogue2;

	public UIPanel pageStory;

	public UIPanel pageBackground;

	public UISprite background;

	public UISprite background2;

	public UISprite blackBackground;

	public UISprite leftRole;

	public UISprite middleRole;

	public UISprite rightRole;

	public UISprite leftRoleCloseEye;

	public UISprite middleRoleCloseEye;

	public UISprite rightRoleCloseEye;

	public UISprite topRole;

	public UISprite bottomRole;

	public UISprite stringBackground1_N;

	public UISprite stringBackground1_S;

	public UISprite stringBackground2;

	public UISprite stringBackground3;

	public UISprite stringBackground4;

	public UILabel content1_N;

	public UILabel content1_S;

	public UILabel content2;

	public UILabel content3;

	public UILabel content4;

	public UILabel showName1_N;

	public UILabel showName1_S;

	public UILabel showName2;

	public UILabel showName4;

	public UILabel story;

	/// <summary>
	/// When true, dialogue records with a non-zero AutoPlay value advance by themselves after their
	/// wait, and the cursor uses the second sprite in each target array.
	/// </summary>
	public bool AutoPlay;

	/// <summary>
	/// The current record's own AutoPlay flag; it decides whether the timed auto-advance coroutine
	/// is started.
	/// </summary>
	private bool DBFAutoPlay;

	/// <summary>
	/// GUID of the next record to load; 0 ends the chain, because the lookup then returns no data
	/// and LoadStoryDBF returns 0.
	/// </summary>
	private int NextGUID;

	/// <summary>
	/// Gate for LoadNextStory. It is cleared when a record is loaded and set again by a manual
	/// advance, the background timer or the story text's fade-out.
	/// </summary>
	private bool isFinishEnd;

	private float CurrentExistTime;

	/// <summary>
	/// Page mode in effect; a record whose EventType is SameAsPrevious leaves it unchanged.
	/// </summary>
	private StoryDefine.EVENT_TYPE CurrentEventType;

	/// <summary>
	/// Mode before the latest record, compared in ChangeRole to force a portrait cross-fade when
	/// the mode changes.
	/// </summary>
	private StoryDefine.EVENT_TYPE LastCurrentEventType;

	private StoryDefine.SHOWBUST_TYPE CurrentShowBustType;

	private RoleDBF LeftRoleDBF;

	private RoleDBF MiddleRoleDBF;

	private RoleDBF RightRoleDBF;

	/// <summary>
	/// Top and Bottom entries are assigned together with Left and Right in LoadStoryDBF and are
	/// read by the top/bottom dialogue page.
	/// </summary>
	private RoleDBF TopRoleDBF;

	private RoleDBF BottomRoleDBF;

	private RoleDBF TalkRoleDBF;

	private RoleImageDBF LeftRoleImageDBF;

	private RoleImageDBF MiddleRoleImageDBF;

	private RoleImageDBF RightRoleImageDBF;

	private RoleImageDBF TopRoleImageDBF;

	private RoleImageDBF BottomRoleImageDBF;

	private RoleImageDBF TalkRoleImageDBF;

	private TweenAlpha ta;

	/// <summary>
	/// Which cursor Update should reveal once typing ends: 0 none, 1 the dialogue-box cursor, 2 the
	/// top cursor, 3 the bottom cursor.
	/// </summary>
	private int showTarget;

	/// <summary>
	/// Each cursor array holds two sprites: index 0 is shown in manual play and index 1 in auto
	/// play.
	/// </summary>
	public UISprite[] targetDialogue_N = new UISprite[2];

	public UISprite[] targetDialogue_S = new UISprite[2];

	public UISprite[] targetTop = new UISprite[2];

	public UISprite[] targetBottom = new UISprite[2];

	/// <summary>
	/// Seconds left of a portrait cross-fade; ChangeRole sets it to 0.3 and Update counts it down.
	/// Winks wait it out.
	/// </summary>
	private float cooldown;

	/// <summary>
	/// Handle of the running timed auto-advance, kept so a newly loaded record can stop the
	/// previous one.
	/// </summary>
	private Coroutine AutoLoadNextStoryHandle;

	private int Index;

	private StoryDefine.DIALOGUEBOX_TYPE DialogueBoxType;

	public int charsPerSecond = 10;

	public float TweenAlphaTime = 2f;

	private float WinkTimeIntervalMin = 2f;

	private float WinkTimeIntervalMax = 5f;

	/// <summary>
	/// Think and Shout boxes use the _S sprite, label and cursor set, and every other box type uses
	/// _N. The same rule applies to the three properties below.
	/// </summary>
	public UISprite stringBackground1
	{
		get
		{
			switch (DialogueBoxType)
			{
			case StoryDefine.DIALOGUEBOX_TYPE.Think:
			case StoryDefine.DIALOGUEBOX_TYPE.Shout:
				return stringBackground1_S;
			default:
				return stringBackground1_N;
			}
		}
	}

	public UILabel content1
	{
		get
		{
			switch (DialogueBoxType)
			{
			case StoryDefine.DIALOGUEBOX_TYPE.Think:
			case StoryDefine.DIALOGUEBOX_TYPE.Shout:
				return content1_S;
			default:
				return content1_N;
			}
		}
	}

	public UILabel showName1
	{
		get
		{
			switch (DialogueBoxType)
			{
			case StoryDefine.DIALOGUEBOX_TYPE.Think:
			case StoryDefine.DIALOGUEBOX_TYPE.Shout:
				return showName1_S;
			default:
				return showName1_N;
			}
		}
	}

	public UISprite[] targetDialogue
	{
		get
		{
			switch (DialogueBoxType)
			{
			case StoryDefine.DIALOGUEBOX_TYPE.Think:
			case StoryDefine.DIALOGUEBOX_TYPE.Shout:
				return targetDialogue_S;
			default:
				return targetDialogue_N;
			}
		}
	}

	public int getNextGUID
	{
		get
		{
			return NextGUID;
		}
	}

	/// <summary>
	/// The setter is empty, so the value comes only from cooldown.
	/// </summary>
	public bool isCooldown
	{
		get
		{
			return cooldown > 0f;
		}
		private set
		{
		}
	}

	public bool getFinishEnd
	{
		get
		{
			return isFinishEnd;
		}
	}

	private UIStory()
		: base("UIStory")
	{
	}

	/// <summary>
	/// Hides both manual and auto cursors of every box. targetDialogue follows the current
	/// DialogueBoxType, so only that variant's dialogue cursors are hidden.
	/// </summary>
	private void HideCursor()
	{
		for (int i = 0; i < 2; i++)
		{
			targetDialogue[i].gameObject.SetActive(false);
			targetTop[i].gameObject.SetActive(false);
			targetBottom[i].gameObject.SetActive(false);
		}
	}

	private void ShowCursor()
	{
		HideCursor();
		// Example: with AutoPlay on and showTarget 3, only targetBottom[1] ends up active.
		Index = ((!AutoPlay) ? 0 : 1);
		switch (showTarget)
		{
		case 1:
			targetDialogue[Index].gameObject.SetActive(true);
			break;
		case 2:
			targetTop[Index].gameObject.SetActive(true);
			break;
		case 3:
			targetBottom[Index].gameObject.SetActive(true);
			break;
		}
	}

	private void Update()
	{
		if (cooldown > 0f)
		{
			cooldown -= Time.deltaTime;
		}
		// The cursor is revealed once per record: showTarget is cleared right after, so later
		// frames skip this until a new record sets it again.
		if (showTarget != 0 && isFinishTypeWriteEffect())
		{
			ShowCursor();
			showTarget = 0;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		Reset();
	}

	/// <summary>
	/// Returns the player to an empty state: sprites get index 0, labels are cleared, role data is
	/// dropped and isFinishEnd is set true so nothing is left waiting. content1 and showName1
	/// resolve by the current DialogueBoxType, so only one of their two variants is cleared.
	/// </summary>
	private void Reset()
	{
		Utility.ChangeAtlasSprite(background, 0);
		Utility.ChangeAtlasSprite(background2, 0);
		Utility.ChangeAtlasSprite(leftRole, 0);
		Utility.ChangeAtlasSprite(middleRole, 0);
		Utility.ChangeAtlasSprite(rightRole, 0);
		Utility.ChangeAtlasSprite(leftRoleCloseEye, 0);
		Utility.ChangeAtlasSprite(middleRoleCloseEye, 0);
		Utility.ChangeAtlasSprite(rightRoleCloseEye, 0);
		Utility.ChangeAtlasSprite(topRole, 0);
		Utility.ChangeAtlasSprite(bottomRole, 0);
		Utility.ChangeAtlasSprite(stringBackground1_N, 0);
		Utility.ChangeAtlasSprite(stringBackground1_S, 0);
		Utility.ChangeAtlasSprite(stringBackground2, 0);
		Utility.ChangeAtlasSprite(stringBackground3, 0);
		Utility.ChangeAtlasSprite(stringBackground4, 0);
		content1.text = string.Empty;
		content2.text = string.Empty;
		content3.text = string.Empty;
		content4.text = string.Empty;
		showName1.text = string.Empty;
		showName2.text = string.Empty;
		showName4.text = string.Empty;
		story.text = string.Empty;
		NextGUID = 0;
		isFinishEnd = true;
		CurrentExistTime = 0f;
		CurrentEventType = StoryDefine.EVENT_TYPE.SameAsPrevious;
		CurrentShowBustType = StoryDefine.SHOWBUST_TYPE.SameAsPrevious;
		LeftRoleImageDBF = null;
		MiddleRoleImageDBF = null;
		RightRoleImageDBF = null;
		TopRoleImageDBF = null;
		BottomRoleImageDBF = null;
		TalkRoleImageDBF = null;
		LeftRoleDBF = null;
		MiddleRoleDBF = null;
		RightRoleDBF = null;
		TopRoleDBF = null;
		BottomRoleDBF = null;
		TalkRoleDBF = null;
		showTarget = 0;
		// The story label's TweenAlpha is reused for both fades, and finishTweenAlpha only reacts
		// to the fade-out.
		ta = story.GetComponent<TweenAlpha>();
		ta.SetOnFinished(finishTweenAlpha);
		MusicControlSystem.StopSpeech();
	}

	/// <summary>
	/// Starts a story at iGUID. A GUID of 0 leaves the UI reset and not shown. The three wink loops
	/// cover left, middle and right portraits, each first waiting a random 2 to 5 seconds.
	/// </summary>
	public void BeginStory(int iGUID)
	{
		Reset();
		if (iGUID == 0)
		{
			return;
		}
		Show();
		NextGUID = iGUID;
		NextGUID = LoadStoryDBF();
		StartCoroutine(WinkAndWaitForSecond(Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), 0));
		StartCoroutine(WinkAndWaitForSecond(Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), 1));
		StartCoroutine(WinkAndWaitForSecond(Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), 2));
	}

	public void CloseStory()
	{
		Reset();
		Hide();
	}

	/// <summary>
	/// Advances on player input, but only on the two dialogue pages. The step is skipped while the
	/// unshown StoryEffectBase.bCheckExeScript check on this object returns true. Setting
	/// isFinishEnd first lets LoadNextStory proceed at once.
	/// </summary>
	public void ManualLoadNextStory()
	{
		switch (CurrentEventType)
		{
		case StoryDefine.EVENT_TYPE.SameAsStory:
		case StoryDefine.EVENT_TYPE.SameAsBackground:
		case StoryDefine.EVENT_TYPE.SameAsPrevious:
			break;
		case StoryDefine.EVENT_TYPE.SameAsDialogue1:
		case StoryDefine.EVENT_TYPE.SameAsDialogue2:
			if (!StoryEffectBase.bCheckExeScript(base.gameObject))
			{
				isFinishEnd = true;
				StartCoroutine(LoadNextStory());
			}
			break;
		}
	}

	/// <summary>
	/// Timer-driven advance for the story and background pages; dialogue pages return at once. The
	/// story page waits its show time, then fades the text out (alpha 1 to 0) and LoadNextStory
	/// waits until finishTweenAlpha sets isFinishEnd at the end of that fade. The background page
	/// sets the flag itself.
	/// </summary>
	public IEnumerator AutoLoadNextStory()
	{
		switch (CurrentEventType)
		{
		case StoryDefine.EVENT_TYPE.SameAsDialogue2:
		case StoryDefine.EVENT_TYPE.SameAsDialogue1:
		case StoryDefine.EVENT_TYPE.SameAsPrevious:
			break;
		case StoryDefine.EVENT_TYPE.SameAsStory:
			yield return new WaitForSeconds(CurrentExistTime);
			ta.value = 1f;
			ta.SetStartToCurrentValue();
			ta.value = 0f;
			ta.SetEndToCurrentValue();
			ta.duration = TweenAlphaTime;
			ta.ResetToBeginning();
			ta.PlayForward();
			yield return StartCoroutine(LoadNextStory());
			break;
		case StoryDefine.EVENT_TYPE.SameAsBackground:
			yield return new WaitForSeconds(CurrentExistTime);
			isFinishEnd = true;
			yield return StartCoroutine(LoadNextStory());
			break;
		}
	}

	/// <summary>
	/// Waits until the current record may end, loads the next one, then starts the timed advance.
	/// For story and background pages this chains record after record until NextGUID reaches 0.
	/// </summary>
	public IEnumerator LoadNextStory()
	{
		while (!isFinishEnd)
		{
			yield return null;
		}
		NextGUID = LoadStoryDBF();
		StartCoroutine(AutoLoadNextStory());
	}

	/// <summary>
	/// Applies the record at NextGUID and returns its NextEvent, or 0 when the record is missing.
	/// An error is logged unless the GUID was already 0. Any pending timed advance is stopped first
	/// so that it cannot skip the new record.
	/// </summary>
	private int LoadStoryDBF()
	{
		if (AutoLoadNextStoryHandle != null)
		{
			StopCoroutine(AutoLoadNextStoryHandle);
			AutoLoadNextStoryHandle = null;
		}
		StoryDefine.StoryDBF data = GameDataDB.StoryDB.GetData(NextGUID);
		if (data == null)
		{
			if (NextGUID != 0)
			{
				Debug.LogError("storyDBF[" + NextGUID + "] Error!!");
			}
			return 0;
		}
		// Set before anything else reads stringBackground1, content1, showName1 or targetDialogue,
		// so those properties resolve to this record's box variant.
		DialogueBoxType = (StoryDefine.DIALOGUEBOX_TYPE)data.DialogueBoxType;
		AudioClip clip;
		if (!string.IsNullOrEmpty(data.EventMusic))
		{
			clip = ResourceManager.Instance.GetMusic(data.EventMusic, true);
			MusicControlSystem.Fade_PlayBackgroundMusic(clip, 1f, true);
		}
		if (!string.IsNullOrEmpty(data.EventSound))
		{
			clip = ResourceManager.Instance.GetSound(data.EventSound, true);
			MusicControlSystem.PlaySound(clip, 1);
		}
		// The default wait is 0.1 s when there is no voice line. With a voice clip the wait
		// becomes the clip's length, so auto-advance does not cut the speech short.
		float waitTime = 0.1f;
		if (!string.IsNullOrEmpty(data.OS))
		{
			clip = ResourceManager.Instance.GetOS(data.OS, true);
			MusicControlSystem.PlaySpeech(clip);
			if (null != clip)
			{
				waitTime = clip.length;
			}
		}
		else
		{
			MusicControlSystem.StopSpeech();
		}
		DBFAutoPlay = 0 != data.AutoPlay;
		if (DBFAutoPlay)
		{
			AutoLoadNextStoryHandle = StartCoroutine(AutoLoadNextStory(waitTime));
		}
		// SpriteSetRestore components left on the portraits from an earlier record are removed at
		// once, before the portraits are changed again.
		if (leftRole.gameObject.GetComponent<SpriteSetRestore>() != null)
		{
			Object.DestroyImmediate(leftRole.gameObject.GetComponent<SpriteSetRestore>());
		}
		if (middleRole.gameObject.GetComponent<SpriteSetRestore>() != null)
		{
			Object.DestroyImmediate(middleRole.gameObject.GetComponent<SpriteSetRestore>());
		}
		if (rightRole.gameObject.GetComponent<SpriteSetRestore>() != null)
		{
			Object.DestroyImmediate(rightRole.gameObject.GetComponent<SpriteSetRestore>());
		}
		isFinishEnd = false;
		// A role ID that finds no RoleDB entry keeps the previous entry for that slot, so
		// portraits carry over between records.
		RoleDBF roleDBF = GameDataDB.RoleDB.GetData(data.LeftRole);
		if (roleDBF != null)
		{
			TopRoleDBF = (LeftRoleDBF = roleDBF);
			LeftRoleImageDBF = GameDataDB.RoleImageDB.GetData(LeftRoleDBF.RoleImage);
			TopRoleImageDBF = GameDataDB.RoleImageDB.GetData(LeftRoleDBF.RoleImage);
		}
		roleDBF = GameDataDB.RoleDB.GetData(data.MiddleRole);
		if (roleDBF != null)
		{
			MiddleRoleDBF = roleDBF;
			MiddleRoleImageDBF = GameDataDB.RoleImageDB.GetData(MiddleRoleDBF.RoleImage);
		}
		roleDBF = GameDataDB.RoleDB.GetData(data.RightRole);
		if (roleDBF != null)
		{
			BottomRoleDBF = (RightRoleDBF = roleDBF);
			RightRoleImageDBF = GameDataDB.RoleImageDB.GetData(RightRoleDBF.RoleImage);
			BottomRoleImageDBF = GameDataDB.RoleImageDB.GetData(RightRoleDBF.RoleImage);
		}
		// Only a record whose own EventType is Dialogue1 picks the Left/Middle/Right entries; any
		// other value, SameAsPrevious included, picks Top/Bottom. A Middle speaker outside
		// Dialogue1 therefore has no data, and ChangeName falls back to its default string.
		switch ((StoryDefine.TALKROLE_TYPE)data.TalkRole)
		{
		case StoryDefine.TALKROLE_TYPE.Left:
			TalkRoleImageDBF = ((data.EventType == (int)StoryDefine.EVENT_TYPE.SameAsDialogue1) ? LeftRoleImageDBF : TopRoleImageDBF);
			TalkRoleDBF = ((data.EventType == (int)StoryDefine.EVENT_TYPE.SameAsDialogue1) ? LeftRoleDBF : TopRoleDBF);
			break;
		case StoryDefine.TALKROLE_TYPE.Middle:
			TalkRoleImageDBF = ((data.EventType == (int)StoryDefine.EVENT_TYPE.SameAsDialogue1) ? MiddleRoleImageDBF : null);
			TalkRoleDBF = ((data.EventType == (int)StoryDefine.EVENT_TYPE.SameAsDialogue1) ? MiddleRoleDBF : null);
			break;
		case StoryDefine.TALKROLE_TYPE.Right:
			TalkRoleImageDBF = ((data.EventType == (int)StoryDefine.EVENT_TYPE.SameAsDialogue1) ? RightRoleImageDBF : BottomRoleImageDBF);
			TalkRoleDBF = ((data.EventType == (int)StoryDefine.EVENT_TYPE.SameAsDialogue1) ? RightRoleDBF : BottomRoleDBF);
			break;
		case StoryDefine.TALKROLE_TYPE.Unmanned:
			TalkRoleImageDBF = null;
			TalkRoleDBF = null;
			break;
		}
		CurrentExistTime = data.BGShowTime;
		LastCurrentEventType = CurrentEventType;
		if (data.EventType != (int)StoryDefine.EVENT_TYPE.SameAsPrevious)
		{
			CurrentEventType = (StoryDefine.EVENT_TYPE)data.EventType;
		}
		// Exactly one of the four pages is made active for the known modes.
		switch (CurrentEventType)
		{
		case StoryDefine.EVENT_TYPE.SameAsStory:
			pageDialogue1.gameObject.SetActive(false);
			pageDialogue2.gameObject.SetActive(false);
			pageStory.gameObject.SetActive(true);
			pageBackground.gameObject.SetActive(false);
			break;
		case StoryDefine.EVENT_TYPE.SameAsBackground:
			pageDialogue1.gameObject.SetActive(false);
			pageDialogue2.gameObject.SetActive(false);
			pageStory.gameObject.SetActive(false);
			pageBackground.gameObject.SetActive(true);
			break;
		case StoryDefine.EVENT_TYPE.SameAsDialogue1:
			pageDialogue1.gameObject.SetActive(true);
			pageDialogue2.gameObject.SetActive(false);
			pageStory.gameObject.SetActive(false);
			pageBackground.gameObject.SetActive(false);
			break;
		case StoryDefine.EVENT_TYPE.SameAsDialogue2:
			pageDialogue1.gameObject.SetActive(false);
			pageDialogue2.gameObject.SetActive(true);
			pageStory.gameObject.SetActive(false);
			pageBackground.gameObject.SetActive(false);
			break;
		}
		// Cursors stay hidden until the new text finishes typing and Update shows them again.
		HideCursor();
		switch (CurrentEventType)
		{
		case StoryDefine.EVENT_TYPE.SameAsStory:
			ProcessStory(data);
			break;
		case StoryDefine.EVENT_TYPE.SameAsBackground:
			ProcessBackground(data);
			break;
		case StoryDefine.EVENT_TYPE.SameAsDialogue1:
			ProcessStoryDialogue1(data);
			break;
		case StoryDefine.EVENT_TYPE.SameAsDialogue2:
			ProcessStoryDialogue2(data);
			break;
		}
		return data.NextEvent;
	}

	/// <summary>
	/// Full dialogue page. Portraits matching the speaker's image entry stay white and the rest are
	/// dimmed. When no role speaks, a slot that has no image entry also compares equal (null ==
	/// null) and keeps full colour.
	/// </summary>
	private void ProcessStoryDialogue1(StoryDefine.StoryDBF dbf)
	{
		ChangeBackground(dbf.BackGround);
		ChangeBackground2(dbf.BackGround2);
		ChangeLeftRole(TalkRoleImageDBF == LeftRoleImageDBF);
		ChangeMiddleRole(TalkRoleImageDBF == MiddleRoleImageDBF);
		ChangeRightRole(TalkRoleImageDBF == RightRoleImageDBF);
		ChangeDialogueBox(stringBackground1, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
		ChangeName(showName1);
		bool active = true;
		if (dbf.ShowBust != (int)StoryDefine.SHOWBUST_TYPE.SameAsPrevious)
		{
			CurrentShowBustType = (StoryDefine.SHOWBUST_TYPE)dbf.ShowBust;
		}
		// A bust value other than Show or Mark leaves the portraits active.
		switch (CurrentShowBustType)
		{
		case StoryDefine.SHOWBUST_TYPE.Show:
			active = true;
			break;
		case StoryDefine.SHOWBUST_TYPE.Mark:
			active = false;
			break;
		}
		leftRole.gameObject.SetActive(active);
		middleRole.gameObject.SetActive(active);
		rightRole.gameObject.SetActive(active);
		// Any earlier typewriter is destroyed so that exactly one TypeEffect runs. The label is
		// then cleared so the new effect types from empty.
		foreach (TypeEffect obj in GetComponentsInChildren<TypeEffect>())
		{
			Object.DestroyImmediate(obj);
		}
		TypeEffect typeEffect = content1.gameObject.AddComponent<TypeEffect>();
		typeEffect.charsPerSecond = charsPerSecond;
		typeEffect.text = GameDataDB.GetString(dbf.StoryNote);
		content1.text = string.Empty;
		// The record's script component is added to the speech box and to each portrait whose
		// image entry equals the speaker's.
		if (dbf.Script != null)
		{
			ExeSpecial(stringBackground1.gameObject, dbf.Script);
			if (TalkRoleImageDBF == LeftRoleImageDBF)
			{
				ExeSpecial(leftRole.gameObject, dbf.Script);
			}
			if (TalkRoleImageDBF == MiddleRoleImageDBF)
			{
				ExeSpecial(middleRole.gameObject, dbf.Script);
			}
			if (TalkRoleImageDBF == RightRoleImageDBF)
			{
				ExeSpecial(rightRole.gameObject, dbf.Script);
			}
		}
		// Asks Update to show the dialogue cursor once typing is done.
		showTarget = 1;
	}

	/// <summary>
	/// Top/bottom dialogue page: a Left speaker uses box 2 with the top head picture, a Right
	/// speaker uses box 4 with the bottom one. A Middle speaker gets box 3 with its text set at
	/// once, with no typewriter, name or cursor. Unmanned only logs an error and leaves the boxes
	/// as they were.
	/// </summary>
	private void ProcessStoryDialogue2(StoryDefine.StoryDBF dbf)
	{
		ChangeBackground(dbf.BackGround);
		ChangeBackground2(dbf.BackGround2);
		foreach (TypeEffect obj in GetComponentsInChildren<TypeEffect>())
		{
			Object.DestroyImmediate(obj);
		}
		TypeEffect typeEffect = null;
		switch ((StoryDefine.TALKROLE_TYPE)dbf.TalkRole)
		{
		case StoryDefine.TALKROLE_TYPE.Unmanned:
			Debug.LogError("對話模式2不該有謎之聲設定!! GUID=[" + dbf.GUID + "]");
			break;
		case StoryDefine.TALKROLE_TYPE.Left:
			ChangeDialogueBox(stringBackground2, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
			ChangeName(showName2);
			ChangeHeadPicture(topRole);
			typeEffect = content2.gameObject.AddComponent<TypeEffect>();
			typeEffect.charsPerSecond = charsPerSecond;
			typeEffect.text = GameDataDB.GetString(dbf.StoryNote);
			content2.text = string.Empty;
			showTarget = 2;
			stringBackground2.gameObject.SetActive(true);
			stringBackground3.gameObject.SetActive(false);
			stringBackground4.gameObject.SetActive(false);
			break;
		case StoryDefine.TALKROLE_TYPE.Middle:
			ChangeDialogueBox(stringBackground3, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
			content3.text = GameDataDB.GetString(dbf.StoryNote);
			stringBackground2.gameObject.SetActive(false);
			stringBackground3.gameObject.SetActive(true);
			stringBackground4.gameObject.SetActive(false);
			break;
		case StoryDefine.TALKROLE_TYPE.Right:
			ChangeDialogueBox(stringBackground4, (StoryDefine.DIALOGUEBOX_TYPE)dbf.DialogueBoxType);
			ChangeName(showName4);
			ChangeHeadPicture(bottomRole);
			typeEffect = content4.gameObject.AddComponent<TypeEffect>();
			typeEffect.charsPerSecond = charsPerSecond;
			typeEffect.text = GameDataDB.GetString(dbf.StoryNote);
			content4.text = string.Empty;
			showTarget = 3;
			stringBackground4.gameObject.SetActive(true);
			stringBackground3.gameObject.SetActive(false);
			stringBackground2.gameObject.SetActive(false);
			break;
		}
		if (null != typeEffect)
		{
			typeEffect.charsPerSecond = charsPerSecond;
		}
	}

	/// <summary>
	/// Story page: sets the text and fades it in from 0 to 1 over TweenAlphaTime. This fade does
	/// not set isFinishEnd because its from value is lower than its to value.
	/// </summary>
	private void ProcessStory(StoryDefine.StoryDBF dbf)
	{
		ChangeBackground(dbf.BackGround);
		ChangeBackground2(dbf.BackGround2);
		story.text = GameDataDB.GetString(dbf.StoryNote);
		ta.value = 0f;
		ta.SetStartToCurrentValue();
		ta.value = 1f;
		ta.SetEndToCurrentValue();
		ta.duration = TweenAlphaTime;
		ta.ResetToBeginning();
		ta.PlayForward();
	}

	private void ProcessBackground(StoryDefine.StoryDBF dbf)
	{
		ChangeBackground(dbf.BackGround);
		ChangeBackground2(dbf.BackGround2);
	}

	/// <summary>
	/// Same cross-fade as ChangeBackground, applied to the second background layer. It runs after
	/// ChangeBackground, so its 0.8 alpha replaces the 1 set there whenever a layer-two name is
	/// given.
	/// </summary>
	private void ChangeBackground2(string atlasName)
	{
		if (background2 == null)
		{
			return;
		}
		// "0" means keep the current sprite.
		if (atlasName == "0")
		{
			return;
		}
		// A copy of the current sprite is taken before the change. When the sprite name actually
		// changes, the copy sits at the same transform, fades out over 0.5 s and is destroyed
		// while the new sprite fades in from 0. Otherwise the copy is discarded.
		GameObject oldBackground = Object.Instantiate(background2.gameObject) as GameObject;
		string spriteName = background2.spriteName;
		Utility.ChangeAtlasSprite(background2, atlasName, null);
		if (spriteName != background2.spriteName)
		{
			oldBackground.transform.parent = background2.gameObject.transform.parent;
			oldBackground.transform.localPosition = background2.gameObject.transform.localPosition;
			oldBackground.transform.localScale = background2.gameObject.transform.localScale;
			oldBackground.transform.localRotation = background2.gameObject.transform.localRotation;
			StartCoroutine(FadeOut(oldBackground, 0.5f, true));
			TweenAlpha tweenAlpha = TweenAlpha.Begin(background2.gameObject, 0.5f, 1f);
			tweenAlpha.from = 0f;
			tweenAlpha.ResetToBeginning();
		}
		else
		{
			Object.Destroy(oldBackground);
		}
		// This layer can only switch the black backdrop on; it never hides it.
		bool hasBackground = !string.IsNullOrEmpty(atlasName) && atlasName != "-1";
		if (hasBackground)
		{
			blackBackground.gameObject.SetActive(hasBackground);
			blackBackground.alpha = 0.8f;
		}
	}

	private void ChangeBackground(string atlasName)
	{
		if (background == null)
		{
			return;
		}
		if (atlasName == "0")
		{
			return;
		}
		GameObject oldBackground = Object.Instantiate(background.gameObject) as GameObject;
		string spriteName = background.spriteName;
		Utility.ChangeAtlasSprite(background, atlasName, null);
		if (spriteName != background.spriteName)
		{
			oldBackground.transform.parent = background.gameObject.transform.parent;
			oldBackground.transform.localPosition = background.gameObject.transform.localPosition;
			oldBackground.transform.localScale = background.gameObject.transform.localScale;
			oldBackground.transform.localRotation = background.gameObject.transform.localRotation;
			StartCoroutine(FadeOut(oldBackground, 0.5f, true));
			TweenAlpha tweenAlpha = TweenAlpha.Begin(background.gameObject, 0.5f, 1f);
			tweenAlpha.from = 0f;
			tweenAlpha.ResetToBeginning();
		}
		else
		{
			Object.Destroy(oldBackground);
		}
		// The black backdrop is shown at full alpha for any name other than empty or "-1" and
		// hidden for those two.
		blackBackground.gameObject.SetActive(!string.IsNullOrEmpty(atlasName) && atlasName != "-1");
		blackBackground.alpha = 1f;
	}

	/// <summary>
	/// Tweens alpha from 1 to 0 over duration and optionally destroys the object after waiting that
	/// long. FadeIn below runs the reverse, 0 to 1.
	/// </summary>
	private IEnumerator FadeOut(GameObject sprite, float duration, bool destroy)
	{
		TweenAlpha tween = TweenAlpha.Begin(sprite, duration, 0f);
		tween.from = 1f;
		tween.ResetToBeginning();
		tween.PlayForward();
		yield return new WaitForSeconds(duration);
		if (destroy)
		{
			Object.Destroy(sprite);
		}
	}

	private IEnumerator FadeIn(GameObject sprite, float duration, bool destroy)
	{
		TweenAlpha tween = TweenAlpha.Begin(sprite, duration, 1f);
		tween.from = 0f;
		tween.ResetToBeginning();
		tween.PlayForward();
		yield return new WaitForSeconds(duration);
		if (destroy)
		{
			Object.Destroy(sprite);
		}
	}

	/// <summary>
	/// Updates one portrait slot. With no image entry the sprite is left as it is and only its tint
	/// and flip are applied. Speakers are white and others are multiplied down to 0.2 grey. flip is
	/// only ever set, never cleared.
	/// </summary>
	private void ChangeRole(bool isShow, UISprite RoleSprite, UISprite RoleCloseEyeSprite, RoleImageDBF dbf, bool flip)
	{
		GameObject oldRole = null;
		if (dbf != null)
		{
			// After a page-mode change the name is cleared, so whenever the sprite has an atlas a
			// copy is always taken for a cross-fade.
			if (LastCurrentEventType != CurrentEventType)
			{
				RoleSprite.spriteName = string.Empty;
			}
			if (null != RoleSprite.atlas)
			{
				if (RoleSprite.spriteName != dbf.SpriteBust)
				{
					oldRole = Object.Instantiate(RoleSprite.gameObject) as GameObject;
				}
			}
			Utility.ChangeAtlasSprite(RoleSprite, dbf.AtlasBust, dbf.SpriteBust);
			if (string.IsNullOrEmpty(dbf.SpriteBustEyeClose))
			{
				Utility.ChangeAtlasSprite(RoleCloseEyeSprite, null, null);
			}
			else
			{
				Utility.ChangeAtlasSprite(RoleCloseEyeSprite, dbf.AtlasBust, dbf.SpriteBustEyeClose);
			}
			// The closed-eye overlay starts hidden; the wink loop shows it briefly.
			RoleCloseEyeSprite.gameObject.SetActive(false);
		}
		if (isShow)
		{
			RoleSprite.color = Color.white;
			RoleCloseEyeSprite.color = Color.white;
		}
		else
		{
			RoleSprite.color = new Color(0.2f, 0.2f, 0.2f);
			RoleCloseEyeSprite.color = new Color(0.2f, 0.2f, 0.2f);
		}
		if (flip)
		{
			RoleSprite.flip = UIBasicSprite.Flip.Horizontally;
		}
		// Cross-fade over 0.3 s: the new sprite fades in while the copy, placed at the same spot
		// with unit scale and one depth above, fades out and is destroyed. cooldown carries the
		// duration so winks wait for it to end.
		if (null != oldRole)
		{
			cooldown = 0.3f;
			StartCoroutine(FadeIn(RoleSprite.gameObject, cooldown, false));
			oldRole.transform.parent = RoleSprite.gameObject.transform.parent;
			oldRole.transform.localPosition = RoleSprite.gameObject.transform.localPosition;
			oldRole.transform.localScale = Vector3.one;
			oldRole.GetComponent<UISprite>().depth++;
			StartCoroutine(FadeOut(oldRole, cooldown, true));
		}
	}

	private void ChangeLeftRole(bool isShow)
	{
		ChangeRole(isShow, leftRole, leftRoleCloseEye, LeftRoleImageDBF, true);
	}

	private void ChangeMiddleRole(bool isShow)
	{
		ChangeRole(isShow, middleRole, middleRoleCloseEye, MiddleRoleImageDBF, false);
	}

	private void ChangeRightRole(bool isShow)
	{
		ChangeRole(isShow, rightRole, rightRoleCloseEye, RightRoleImageDBF, false);
	}

	/// <summary>
	/// Picks the sprite index for the given box and box type and applies it. For the main box it
	/// also swaps between the _N and _S sprites. Box 3 and any unlisted box type get index 0.
	/// </summary>
	private void ChangeDialogueBox(UISprite stringBackground, StoryDefine.DIALOGUEBOX_TYPE type)
	{
		int iIndex = 0;
		switch (type)
		{
		case StoryDefine.DIALOGUEBOX_TYPE.Generally:
			// The main-box match uses stringBackground1, which LoadStoryDBF has already pointed at
			// this record's variant, so it equals the sprite the caller passed.
			if (stringBackground == stringBackground1)
			{
				stringBackground1_N.gameObject.SetActive(true);
				stringBackground1_S.gameObject.SetActive(false);
				iIndex = 2007;
			}
			else if (stringBackground == stringBackground2)
			{
				iIndex = 2001;
			}
			else if (stringBackground == stringBackground3)
			{
				iIndex = 0;
			}
			else if (stringBackground == stringBackground4)
			{
				iIndex = 2002;
			}
			break;
		case StoryDefine.DIALOGUEBOX_TYPE.Think:
			if (stringBackground == stringBackground1)
			{
				stringBackground1_N.gameObject.SetActive(false);
				stringBackground1_S.gameObject.SetActive(true);
				iIndex = 2008;
				// Think enables the position tween and restarts the scale tween from its start.
				// Shout below does the opposite: it restarts the position tween and disables the
				// scale tween.
				TweenPosition tweenPosition = stringBackground1_S.GetComponent<TweenPosition>();
				if (null != tweenPosition)
				{
					tweenPosition.enabled = true;
				}
				TweenScale tweenScale = stringBackground1_S.GetComponent<TweenScale>();
				if (null != tweenScale)
				{
					tweenScale.enabled = false;
					tweenScale.ResetToBeginning();
					tweenScale.PlayForward();
				}
			}
			else if (stringBackground == stringBackground2)
			{
				iIndex = 2003;
			}
			else if (stringBackground == stringBackground3)
			{
				iIndex = 0;
			}
			else if (stringBackground == stringBackground4)
			{
				iIndex = 2004;
			}
			break;
		case StoryDefine.DIALOGUEBOX_TYPE.Shout:
			if (stringBackground == stringBackground1)
			{
				stringBackground1_N.gameObject.SetActive(false);
				stringBackground1_S.gameObject.SetActive(true);
				TweenPosition tweenPosition = stringBackground1_S.GetComponent<TweenPosition>();
				if (null != tweenPosition)
				{
					tweenPosition.enabled = true;
					tweenPosition.ResetToBeginning();
					tweenPosition.PlayForward();
				}
				TweenScale tweenScale = stringBackground1_S.GetComponent<TweenScale>();
				if (null != tweenScale)
				{
					tweenScale.enabled = false;
				}
				iIndex = 2009;
			}
			else if (stringBackground == stringBackground2)
			{
				iIndex = 2005;
			}
			else if (stringBackground == stringBackground3)
			{
				iIndex = 0;
			}
			else if (stringBackground == stringBackground4)
			{
				iIndex = 2006;
			}
			break;
		}
		Utility.ChangeAtlasSprite(stringBackground, iIndex);
	}

	/// <summary>
	/// Uses the speaker's head sprite, or sprite index 0 when no role speaks.
	/// </summary>
	private void ChangeHeadPicture(UISprite picture)
	{
		if (TalkRoleImageDBF == null)
		{
			Utility.ChangeAtlasSprite(picture, 0);
		}
		else
		{
			Utility.ChangeAtlasSprite(picture, TalkRoleImageDBF.AtlasHead, TalkRoleImageDBF.SpriteHead);
		}
	}

	/// <summary>
	/// With no speaker a fixed string-table entry is shown instead of a role name.
	/// </summary>
	private void ChangeName(UILabel name)
	{
		if (TalkRoleDBF == null)
		{
			name.text = GameDataDB.GetString(3001);
		}
		else
		{
			name.text = GameDataDB.GetString(TalkRoleDBF.RoleName);
		}
	}

	/// <summary>
	/// Blink loop for one portrait slot (0 left, 1 middle, 2 right). It first waits any cross-fade
	/// plus one second, then the given time. The next blink is scheduled before this one plays, so
	/// the loop runs as long as the UI is visible and ends once it is hidden. The closed-eye sprite
	/// is shown for 0.1 s only if that slot has image data.
	/// </summary>
	private IEnumerator WinkAndWaitForSecond(float time, int index)
	{
		if (isCooldown)
		{
			yield return new WaitForSeconds(cooldown + 1f);
		}
		yield return new WaitForSeconds(time);
		if (IsVisible())
		{
			GameObject eye = null;
			StartCoroutine(WinkAndWaitForSecond(Random.Range(WinkTimeIntervalMin, WinkTimeIntervalMax), index));
			switch (index)
			{
			case 0:
				if (LeftRoleImageDBF != null)
				{
					eye = leftRoleCloseEye.gameObject;
				}
				break;
			case 1:
				if (MiddleRoleImageDBF != null)
				{
					eye = middleRoleCloseEye.gameObject;
				}
				break;
			case 2:
				if (RightRoleImageDBF != null)
				{
					eye = rightRoleCloseEye.gameObject;
				}
				break;
			}
			if ((bool)eye)
			{
				eye.SetActive(true);
				yield return new WaitForSeconds(0.1f);
				eye.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Typing counts as finished once no TypeEffect component remains under this object. Update and
	/// the timed advance both poll this.
	/// </summary>
	public bool isFinishTypeWriteEffect()
	{
		if (base.gameObject.GetComponentsInChildren<TypeEffect>().Length > 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Raises every running typewriter's speed to 999 characters per second so the text completes
	/// almost at once.
	/// </summary>
	public void speedUpTypeWriteEffect()
	{
		foreach (TypeEffect obj in base.gameObject.GetComponentsInChildren<TypeEffect>())
		{
			obj.charsPerSecond = 999f;
		}
	}

	/// <summary>
	/// Called at the end of every tween on the story label. Only a descending tween, the fade-out
	/// started by AutoLoadNextStory, releases the wait in LoadNextStory.
	/// </summary>
	public void finishTweenAlpha()
	{
		if (ta.from > ta.to)
		{
			isFinishEnd = true;
		}
	}

	/// <summary>
	/// Attaches a component by its type name to the object. A null object or an empty name does
	/// nothing.
	/// </summary>
	private void ExeSpecial(GameObject obj, string scriptName)
	{
		if ((bool)obj && !string.IsNullOrEmpty(scriptName))
		{
			obj.AddComponent(scriptName);
		}
	}

	/// <summary>
	/// Logs and returns on a null record or empty name. Otherwise it adds the named component to
	/// the main box when the record's box type value is 3, and to each portrait whose role ID is
	/// positive.
	/// </summary>
	private void ExeSpecial2(StoryDefine.StoryDBF dbf, string scriptName)
	{
		if (dbf == null)
		{
			Debug.LogError("ExeSpecial2 StoryDBF ==null");
		}
		else if (string.IsNullOrEmpty(scriptName))
		{
			Debug.LogError("ExeSpecial2 scriptName ==null");
		}
		else
		{
			if (dbf.DialogueBoxType == 3)
			{
				stringBackground1.gameObject.AddComponent(scriptName);
			}
			if (dbf.LeftRole > 0)
			{
				leftRole.gameObject.AddComponent(scriptName);
			}
			if (dbf.MiddleRole > 0)
			{
				middleRole.gameObject.AddComponent(scriptName);
			}
			if (dbf.RightRole > 0)
			{
				rightRole.gameObject.AddComponent(scriptName);
			}
		}
	}

	/// <summary>
	/// Timed advance for dialogue records. It waits the voice length, then until typing ends, then
	/// pads so at least 3 s pass beyond typing time, then 1 s more. Example: with no voice (0.1 s)
	/// the delays are 0.1, typing, 2.9 and 1. With a 5 s clip they are 5, typing and 1. It advances
	/// only when AutoPlay is on at that moment.
	/// </summary>
	private IEnumerator AutoLoadNextStory(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		while (!isFinishTypeWriteEffect())
		{
			yield return null;
		}
		float MustWait = 3f;
		if (MustWait > waitTime)
		{
			yield return new WaitForSeconds(MustWait - waitTime);
		}
		yield return new WaitForSeconds(1f);
		AutoLoadNextStoryHandle = null;
		if (AutoPlay)
		{
			ManualLoadNextStory();
		}
	}

	/// <summary>
	/// True when no timed advance is pending, either because none was started or because it has
	/// finished or been stopped.
	/// </summary>
	public bool isAutoLoadNextStoryFinish()
	{
		return AutoLoadNextStoryHandle == null;
	}

	public bool isDBFAutoPlay()
	{
		return DBFAutoPlay;
	}
}
