/*
 * Acts (a unit's attack and the acts it calls) played through UnitAnimation on a unit the test
 * builds, and the uSequencer events of the project fired by a sequence as a cut scene plays them.
 * Act data is art (blank when loaded), so a test hands the resource cache the act it plays.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using WellFired;
using Xunit;

public class ActTests
{
    // Takes the messages an act's blow sends the units, as UnitTB and SkillSystem would.
    public class Heard : MonoBehaviour
    {
        public List<string> log = new List<string>();
        void ShowDamage(GameObject target) { log.Add("ShowDamage " + target.name); }
        void NextSkill(GameObject target) { log.Add("NextSkill " + target.name); }
        void NotifyMiss() { log.Add("NotifyMiss"); }
        void NotifySoundTrigger(string sound) { log.Add("Sound " + sound); }
        void NotifyHit(string act) { log.Add("NotifyHit " + act); }
    }

    // A unit as the battle builds it: UnitAnimation on the unit, its body (named after the model) with the animations.
    static UnitAnimation Unit(string name, string body, params string[] clips)
    {
        GameObject unit = new GameObject(name);
        GameObject model = new GameObject(body);
        model.transform.parent = unit.transform;
        Animation ani = model.AddComponent<Animation>();
        foreach (string clip in clips) ani.AddClip(new AnimationClip(), clip);
        return unit.AddComponent<UnitAnimation>();
    }

    // Runs frames for that long, noting each animation the unit starts (blank clips end at once).
    static void Watch(UnitAnimation unit, float seconds, List<string> started)
    {
        for (float end = Time.time + seconds; Time.time < end;)
        {
            EngineLoop.Frame();
            foreach (AnimationState s in unit.GetComponentInChildren<Animation>())
                if (s.enabled && (started.Count == 0 || started[started.Count - 1] != s.name)) started.Add(s.name);
        }
    }

    // An act in the resource cache, as if loaded from its bundle (the cache outlives a boot: each test has its own names).
    static void Ship(string name, float total, params ActClip[] clips)
    {
        ActData act = new ActData { name = name, m_TotalTime = total };
        foreach (ActClip clip in clips)
        {
            if (clip is ActAnimClip) act.m_AnimationEvents.Add((ActAnimClip)clip);
            if (clip is ActEffectClip) act.m_EffectEvents.Add((ActEffectClip)clip);
        }
        object loader = typeof(ResourceManager).GetField("m_ActDataLoader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ResourceManager.Instance);
        ((ResourceLoader)loader).AddAssetbundle(name, act);
    }

    static ActAnimClip Anim(float at, string name) { return new ActAnimClip { startTime = at, animName = name }; }

    static ActEffectClip Hit(float at, string hitAct, string sound)
    {
        return new ActEffectClip { startTime = at, effectType = ActEffectClip.EffectType.Hit, hit = new ActEffectClip.HitEffect { hitActName = hitAct, hitSound = sound } };
    }

    [Fact]
    public void AttackPlaysItsClipsInTimeOrderAndReportsTheHitsAndTheEnd()
    {
        GameRun.Boot(8f);
        // Listed out of time order: the idle after the attack, the second blow before the first.
        Ship("r001_008", 1.2f, Anim(0.8f, "idle"), Anim(0f, "attack"), Hit(0.6f, "", null), Hit(0.4f, "r002_004", "SE_Hit"));
        UnitAnimation attacker = Unit("Attacker", "r001", "attack", "idle");
        Heard attackerHeard = attacker.gameObject.AddComponent<Heard>();
        Heard hit = new GameObject("T1").AddComponent<Heard>();
        Heard dodger = new GameObject("T2").AddComponent<Heard>();
        attacker.ChekcSkillMiss = target => target == dodger.gameObject;

        List<string> started = new List<string>();
        Assert.Equal(1.2f, attacker.Play((int)AnimationType.AniNormalAttack, hit.gameObject, new List<GameObject> { hit.gameObject, dodger.gameObject }), 3);
        Watch(attacker, 0.3f, started);
        Assert.Equal(new[] { "attack" }, started);
        Assert.Empty(hit.log);

        Watch(attacker, 0.2f, started);
        Assert.Equal(new[] { "Sound SE_Hit", "NotifyHit r002_004" }, hit.log);
        Assert.Equal(new[] { "NotifyMiss" }, dodger.log);
        Assert.Equal(new[] { "ShowDamage T1", "NextSkill T1" }, attackerHeard.log);

        Watch(attacker, 0.4f, started);
        // The second blow hits without a second damage; the idle follows the attack.
        Assert.Equal(new[] { "Sound SE_Hit", "NotifyHit r002_004", "NotifyHit " }, hit.log);
        Assert.Equal(2, attackerHeard.log.Count);
        Assert.Equal(new[] { "attack", "idle" }, started);
        Assert.NotNull(attacker.GetComponent<M_ActProcessor>());

        EngineLoop.Run(0.5f);
        Assert.Null(attacker.GetComponent<M_ActProcessor>());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACalledActLengthensTheActAndPlaysOnItsOwnRunnerAfterItsBlend()
    {
        GameRun.Boot(8f);
        ActEffectClip call = new ActEffectClip { startTime = 0.3f, effectType = ActEffectClip.EffectType.CallActData };
        call.callAct = new ActEffectClip.CallActDataEffect { useID = true, actID = 11, blendtime = 0.2f };
        Ship("r002_010", 0.5f, Anim(0f, "attack"), call);
        Ship("r002_011", 1f, Anim(0f, "idle"));
        UnitAnimation unit = Unit("Hero", "r002", "attack", "idle");

        List<string> started = new List<string>();
        Assert.Equal(1.3f, unit.Play(10), 3);
        Watch(unit, 0.4f, started);
        GameObject runner = GameRun.Find("r002_011");
        Assert.NotNull(runner.GetComponent<M_ActProcessor>());
        Assert.Equal(new[] { "attack" }, started);
        Watch(unit, 0.3f, started);
        Assert.Equal(new[] { "attack", "idle" }, started);
        EngineLoop.Run(1.2f);
        Assert.Null(runner.GetComponent<M_ActProcessor>());
        Assert.Null(unit.GetComponent<M_ActProcessor>());
        Assert.Empty(EngineLoop.Errors);
    }

    static T Event<T>(USSequencer seq, float at, float duration = 0f) where T : USEventBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.parent = seq.transform;
        T e = go.AddComponent<T>();
        e.FireTime = at;
        e.Duration = duration;
        return e;
    }

    static USSequencer Sequence(string name, float duration)
    {
        USSequencer seq = new GameObject(name).AddComponent<USSequencer>();
        seq.Duration = duration;
        return seq;
    }

    [Fact]
    public void MusicAndSoundEventsWorkTheAudioAsTheSequenceReachesThem()
    {
        GameRun.Boot(8f);
        AudioSource music = GameObject.Find("AudioSources/BackgroundMusicController").GetComponent<AudioSource>();
        AudioSource environment = GameObject.Find("AudioSources/EnvironmentMusicController").GetComponent<AudioSource>();
        MusicControlSystem.PlayEnvironmentSound(new AudioClip { name = "Wind" }, 1f, true);

        USSequencer seq = Sequence("Cut", 5f);
        PlayMusicEvent play = Event<PlayMusicEvent>(seq, 0.5f);
        play.MusicName = "BGM_Battle";
        play.Loop = true;
        PlaySoundEvent loop = Event<PlaySoundEvent>(seq, 0.5f);
        loop.SoundName = "SE_Rain";
        loop.Times = 0;   // no count: a loop
        Event<PlaySoundEvent>(seq, 0.5f).SoundName = "SE_Door";
        FadeMusicEvent fade = Event<FadeMusicEvent>(seq, 1f);
        fade.volume = 0.4f;
        fade.fadeTime = 1f;
        Event<StopSoundEvent>(seq, 2.5f).SoundName = "SE_Rain";
        Event<StopEnvironmentMusicEvent>(seq, 2.5f);
        Event<StopMusicEvent>(seq, 3f).fadeTime = 1f;
        seq.Play();

        EngineLoop.Run(0.7f);
        Assert.Equal(("BGM_Battle", true, true), (music.clip.name, music.isPlaying, music.loop));
        Assert.Equal(0.25f, music.volume, 3);   // the default music rate of 50, halved
        Assert.True(GameRun.Find("SE_Rain").GetComponent<AudioSource>().loop);
        Assert.Null(GameRun.Find("SE_Door"));   // a blank clip plays once and is over

        EngineLoop.Run(1.5f);
        Assert.Equal(0.1f, music.volume, 3);
        EngineLoop.Run(0.5f);
        Assert.Null(GameRun.Find("SE_Rain"));
        Assert.True(environment.isPlaying);     // fading out
        Assert.True(music.isPlaying);
        EngineLoop.Run(1.5f);
        Assert.False(environment.isPlaying);
        Assert.False(music.isPlaying);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ActCameraAndAvatarEventsDoTheirWorkOnTheirObjects()
    {
        GameRun.Boot(8f);
        Ship("r003_008", 0.5f, Anim(0f, "attack"));
        UnitAnimation hero = Unit("Hero", "r003", "attack");
        Camera main = new GameObject("Main Camera").AddComponent<Camera>();
        Camera cut = new GameObject("CutCamera").AddComponent<Camera>();
        cut.enabled = false;
        GameObject avatar = new GameObject("Avatar");
        avatar.SetActive(false);
        AvatarEditorInfo info = avatar.AddComponent<AvatarEditorInfo>();
        info.buildRoleGUID = 1;
        info.buildArmyGUID = 2;
        avatar.SetActive(true);
        // What the avatar wore before: a rebuild takes it off and puts the role's new model on.
        GameObject worn = new GameObject("OldModel");
        worn.transform.parent = avatar.transform;

        USSequencer seq = Sequence("Cut", 3f);
        PlayActDataEvent act = Event<PlayActDataEvent>(seq, 0.2f);
        act.AffectedObject = hero.gameObject;
        act.actNum = (int)AnimationType.AniNormalAttack;
        Event<CameraSwitchEvent>(seq, 0.5f, 1f).targetCamera = cut;
        Event<RebuildAvatarEvent>(seq, 2f).AffectedObject = avatar;
        seq.Play();

        List<string> started = new List<string>();
        Watch(hero, 0.4f, started);
        Assert.Equal(new[] { "attack" }, started);
        EngineLoop.Run(0.6f);
        Assert.Equal((false, true), (main.enabled, cut.enabled));
        EngineLoop.Run(0.7f);
        Assert.Equal((true, false), (main.enabled, cut.enabled));
        EngineLoop.Run(0.6f);
        Assert.True(worn == null);
        Assert.Equal(1, avatar.transform.childCount);
        // An army not in the data: the model comes off and the rebuild reports it, as for a role it can't build.
        info.buildArmyGUID = 999;
        info.Rebuild();
        EngineLoop.Frame();
        Assert.Equal(0, avatar.transform.childCount);
        Assert.Empty(EngineLoop.Errors);
    }

    // A model as its bundle holds it: its animation, and its skinned mesh, wearing these materials, on a child.
    static GameObject Model(string name, params string[] materials)
    {
        GameObject model = new GameObject(name);
        model.AddComponent<Animation>();
        GameObject mesh = new GameObject(name);
        mesh.transform.parent = model.transform;
        SkinnedMeshRenderer skin = mesh.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = new Mesh();
        skin.materials = System.Array.ConvertAll(materials, m => m == null ? null : new Material { name = m });
        return model;
    }

    [Fact]
    public void AvatarKeepsEachPartsMaterialsAndReplacesAndMasksThemByName()
    {
        GameRun.Boot(1f);
        // The left and the right third part, and a hair with an empty material slot.
        GameObject avatar = Avatar.GenerateAvatar(Model("a002_b", "a002_b"), Model("r001_f", "r001_f"), Model("r001_h", "r001_h", null), null, null,
                                                  Model("a002_p3", "a002_p3"), null, null, Model("r001_p3", "r001_p3"), null, null, false);
        AvatarInfo info = avatar.GetComponent<AvatarInfo>();
        Assert.Equal(("a002_p3", "r001_p3"), (info.Parts3Material, info.RParts3Material));

        // Materials load by name; the same part's material is replaced a second time.
        SkinnedMeshRenderer skin = avatar.GetComponent<SkinnedMeshRenderer>();
        info.replaceMaterial(string.Empty, string.Empty, "r002_h", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "r002_p3");
        info.replaceMaterial(string.Empty, string.Empty, "r003_h", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        Assert.Equal(new[] { "a002_b", "r003_h", null, "r001_f", "a002_p3", "r002_p3" }, System.Array.ConvertAll(skin.materials, m => m == null ? null : m.name));
        Assert.Equal(("r003_h", "a002_p3", "r002_p3"), (info.HairMaterial, info.Parts3Material, info.RParts3Material));

        // The mask goes over the face and comes off again.
        Avatar.ChangeMask(avatar, "r001_mask", false);
        Assert.Equal("r001_mask", skin.materials[3].name);
        Avatar.ChangeMask(avatar, "r001_mask", true);
        Assert.Equal("r001_f", skin.materials[3].name);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ScriptAndStoryEventsHoldTheSequenceUntilTheyEnd()
    {
        EOA4Application app = GameRun.Boot(8f);
        // The cut scene the end-of-stage script plays, in the scene's EventInfo.
        GameObject events = new GameObject("EventInfo");
        Sequence("SequenceCut2", 1f).transform.parent = events.transform;
        USSequencer seq = Sequence("Cut", 4f);
        RunScriptEvent script = Event<RunScriptEvent>(seq, 0.5f);
        script.scriptName = "Stage101_E";
        script.pauseSEQ = true;
        Event<PlayStoryUIEvent>(seq, 1f).StoryGUID = 10501;
        seq.Play();

        EngineLoop.Run(1f);
        Assert.NotNull(GameRun.Find("eventSystem").GetComponent<Stage101_E>());
        Assert.InRange(seq.RunningTime, 0.5f, 0.6f);
        Assert.False(app.m_StageSystem.EndEventDone);
        EngineLoop.Run(1f);
        Assert.Null(GameRun.Find("eventSystem").GetComponent<Stage101_E>());
        Assert.True(app.m_StageSystem.EndEventDone);

        EngineLoop.Run(1f);
        Assert.Equal("StoryState", GameRun.StateName(app));
        Assert.InRange(seq.RunningTime, 1f, 1.1f);
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Run(4f);
        Assert.Equal("GameMenuState", GameRun.StateName(app));
        Assert.Equal(4f, seq.RunningTime);
        Assert.Empty(EngineLoop.Errors);
    }
}
