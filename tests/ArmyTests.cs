/*
 * The big map's menu jobs: the army screen, the army tree and class change, the pet,
 * the unit info panel and the angel guide. The big map's scene is not written, so each test
 * opens the state over a loaded game as the big map's buttons would.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own game with LoadedGame and opens a menu state by name over it, then
/// clicks the screens' buttons through EngineLoop and checks the shown labels and the game data;
/// most tests end by asserting that EngineLoop recorded no errors.
/// </summary>
public class ArmyTests
{
    // Boots to the menu and gives the game the troop that the new-game script gives.
    static EOA4Application LoadedGame(int money = 1000)
    {
        EOA4Application app = GameRun.Boot();
        GameDataSystem data = app.m_GameDataSystem;
        data.NewGame();
        // Roles 1 and 7 make a party of two, which the leader test needs because it picks
        // whichever member is not role 1.
        data.AddNewRole(1);
        data.AddNewRole(7);
        data.AddToMyArmys(2);
        // Role 1 starts as leader, so the leader button is disabled while role 1 is selected and
        // enabled once role 7 is picked.
        data.leaderID = 1;
        // The money is what the cost checks count against: from 1000, learning class 9 leaves 800,
        // so the class costs 200, and in UnlockRules 100 fails while 100 + 100 passes.
        data.AddMoney(money);
        return app;
    }

    static T Gui<T>(EOA4Application app) where T : Component
    {
        // Looks up the screen registered under the component type's name, so Gui<UIArmyInfo>
        // fetches "UIArmyInfo"; the cast throws if a different type is registered under that name.
        return (T)app.guiManager.GetGUI(typeof(T).Name);
    }

    [Fact]
    public void ArmyInfoShowsThePartyAndSetsTheLeader()
    {
        EOA4Application app = LoadedGame(750);
        app.PushState("ArmyInfoState");
        // One second of frames lets the pushed state open its screens and fill their labels before
        // anything is read.
        EngineLoop.Run(1f);
        Assert.Equal("ArmyInfoState", GameRun.StateName(app));
        UIArmyInfo info = Gui<UIArmyInfo>(app);
        Assert.Equal("750", info.LabelMoney.text);
        Assert.Equal(GameDataDB.GetString(17001), info.LabelRankName.text);
        UIUnitInfo unit = Gui<UIUnitInfo>(app);
        // The expected ATK comes from the same ability call, rounded as the label shows it, so the
        // test does not depend on the table's numbers.
        RoleAbility ability = app.m_GameDataSystem.CreateRoleAbility(1, 2, 1);
        Assert.Equal(Mathf.Round(ability.ATK).ToString(), unit.LabelAdvanceATKValue.text);

        UIMemberList members = Gui<UIMemberList>(app);
        // The member list's order is not fixed here: if entry 0 is role 1, button 1 is clicked,
        // otherwise button 0, so the click always selects role 7.
        int second = members.GetResultList()[0].roledata.roleGUID == 1 ? 1 : 0;
        EngineLoop.Click(members.ButtonMembers[second].gameObject);
        Assert.True(info.ButtonSelectLeader.isEnabled);
        EngineLoop.Click(info.ButtonSelectLeader.gameObject);
        Assert.Equal(7, app.m_GameDataSystem.leaderID);
        // Role 7 now leads, and the button turns off because the selected member is already the
        // leader.
        Assert.False(info.ButtonSelectLeader.isEnabled);
        Assert.Empty(EngineLoop.Errors);
    }

    // Opens the army tree of the first member (role 1, army 2), as the army screen's button does.
    static UIArmyTree OpenTree(EOA4Application app)
    {
        app.PushState("ArmyInfoState");
        EngineLoop.Run(0.5f);
        // The army screen's role button opens the tree for the member currently selected, which
        // the callers expect to be role 1.
        EngineLoop.Click(Gui<UIArmyInfo>(app).ButtonSelectRole.gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("ArmyTreeState", GameRun.StateName(app));
        return Gui<UIArmyTree>(app);
    }

    static int ButtonOf(UIArmyTree tree, int army)
    {
        // Searches the 11 tree button slots for the one showing the given army; it returns -1 when
        // none does, and the callers' ArmyButtons index then fails.
        for (int i = 0; i < 11; i++) if (tree.GetArmyIDByBtnIndex(i) == army) return i;
        return -1;
    }

    [Fact]
    public void ArmyTreeLearnsAClassForItsCostAndChangesToIt()
    {
        EOA4Application app = LoadedGame(1000);
        // Putting army 9 in the troop's armies clears the Error_NotUnlock need, as UnlockRules
        // shows, so only the cost is left to pay.
        app.m_GameDataSystem.AddToMyArmys(9);
        UIArmyTree tree = OpenTree(app);
        MotionStage();
        EngineLoop.Click(tree.ArmyButtons[ButtonOf(tree, 9)].gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("ChangeJobState", GameRun.StateName(app));
        Component changeJob = app.guiManager.GetGUI("UIChangeJob");
        // UIChangeJob is fetched by name and its ButtonChangeJob field is read by reflection, so
        // renaming that field breaks this test only when it runs.
        EngineLoop.Click(((UIButton)changeJob.GetType().GetField("ButtonChangeJob").GetValue(changeJob)).gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        // OK on the confirmation box pays the cost, then learns and takes the class.
        EngineLoop.Click(Gui<UIOKCancelBox>(app).ButtonOK.gameObject);
        EngineLoop.Run(0.5f);
        RoleData role = app.m_GameDataSystem.GetRole(1);
        Assert.Equal(800, app.m_GameDataSystem.GetMoney());
        Assert.Contains(9, role.unLockArmy);
        Assert.Equal(9, role.armyGUID);
        Assert.Empty(EngineLoop.Errors);
        // the change motion plays on the fight bundle's stage, then gives back the change-job screen
        bool played = false;
        // Runs up to 300 single frames and stops on the first frame in PlayMotionState; this is
        // because the state is only passed through, and a long Run could step past it.
        for (int i = 0; i < 300 && !played; i++) { EngineLoop.Frame(); played = GameRun.StateName(app) == "PlayMotionState"; }
        Assert.True(played, "the change motion plays");
        // Six seconds let the motion finish and hand control back to the change-job screen.
        EngineLoop.Run(6f);
        Assert.Equal("ChangeJobState", GameRun.StateName(app));
        Assert.True(Camera.main.enabled);
        Assert.Empty(EngineLoop.Errors);
    }

    // What the big map's scene holds for the change motion: the main camera (the fight bundle
    // "changearmy" gives its stage blank).
    static void MotionStage()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
    }

    [Fact]
    public void AClassNotOwnedByTheTroopShowsWhyInABox()
    {
        EOA4Application app = LoadedGame();
        UIArmyTree tree = OpenTree(app);
        // Class 16 was never added to the troop's armies, so clicking it opens a box that explains
        // why instead of the change-job screen.
        EngineLoop.Click(tree.ArmyButtons[ButtonOf(tree, 16)].gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        // class 16 is on the tree's first layer after the root
        Assert.Equal(GameDataDB.GetString(537), GameRun.Find("LabelMessage").GetComponent<UILabel>().text);
        // Nothing was learned: role 1 is still in army 2.
        Assert.Equal(2, app.m_GameDataSystem.GetRole(1).armyGUID);
    }

    [Fact]
    public void UnlockRulesNameEachMissingNeed()
    {
        EOA4Application app = LoadedGame(100);
        UIArmyTree tree = OpenTree(app);
        string msg;
        // The result is a flag set: with 100 money and army 9 not owned, both errors are ORed, so
        // a single check names every missing need.
        Assert.Equal(ENUM_UnlockResult.Error_Money | ENUM_UnlockResult.Error_NotUnlock, tree.CheckUnlockRules(9, out msg));
        app.m_GameDataSystem.AddToMyArmys(9);
        app.m_GameDataSystem.AddMoney(100);
        Assert.Equal(ENUM_UnlockResult.Success, tree.CheckUnlockRules(9, out msg));
        GameDataDB.ArmyDB.GetData(9).TroopLv = 2;
        Assert.Equal(ENUM_UnlockResult.Error_Troop, tree.CheckUnlockRules(9, out msg));
        GameDataDB.ArmyDB.GetData(9).TroopLv = 1;
        // Taking army 2 out of role 1's unlocked list makes class 9's need on army 2 fail, while
        // money and troop still pass.
        tree.GetSelectRole().roledata.unLockArmy.Remove(2);
        Assert.Equal(ENUM_UnlockResult.Error_Army, tree.CheckUnlockRules(9, out msg));
    }

    [Fact]
    public void UnitInfoShowsABattleUnitsFullStatsAndCloses()
    {
        EOA4Application app = LoadedGame();
        app.PushState("ArmyInfoState");
        EngineLoop.Run(0.5f);
        // a battle unit (its own frames are the battle's, not run here) that has lost 10 HP
        GameObject go = new GameObject("unit");
        // The object is made inactive before UnitTB is added, so Unity calls none of the unit's
        // Awake or frame callbacks.
        go.SetActive(false);
        UnitTB unit = go.AddComponent<UnitTB>();
        unit.ability = app.m_GameDataSystem.CreateRoleAbility(1, 2, 1);
        unit.ability.AddHP(-10);
        UnitInfoState state = (UnitInfoState)app.GetGameStateByName("UnitInfoState");
        // The unit is handed to the state before the push, so the panel has it to read when it
        // opens.
        state.SetUnit(unit);
        app.PushState("UnitInfoState");
        EngineLoop.Run(0.5f);
        UIUnitInfo info = Gui<UIUnitInfo>(app);
        Assert.Equal("UnitInfoState", GameRun.StateName(app));
        Assert.True(info.uiFull.gameObject.activeSelf);
        Assert.Equal(GameDataDB.GetString(5006), info.LabelTitle.text);
        // After AddHP(-10) the label reads current/max, for example "90/100" if MaxHP were 100.
        Assert.Equal((unit.ability.MaxHP - 10) + "/" + unit.ability.MaxHP, info.LabelProgressBarAdvanceHP.text);
        Assert.Equal(Mathf.Round(unit.ability.ATK).ToString(), info.LabelAdvanceATKValue.text);
        EngineLoop.Click(info.ButtonClose.gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("ArmyInfoState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void AngelGuideShowsAnOpenCardItsCountsAndReplaysItsStory()
    {
        EOA4Application app = LoadedGame();
        AngelGuideSystem guide = app.m_AngelGuideSystem;
        for (int stage = 101; stage <= 104; stage++) guide.AddNewPictureBit(1, stage);
        guide.SetMaxLv(1, 12);
        guide.AddKillCount(1);
        guide.AddKillCount(1);
        // With quest 101 finished, the first story button is enabled and the second is not.
        guide.SetQuestFinish(101);
        app.PushState("GuideState");
        EngineLoop.Run(0.5f);

        UIMainGuide main = Gui<UIMainGuide>(app);
        UIGuideButton buttons = Gui<UIGuideButton>(app);
        Assert.Equal("1", main.LabelMaxCount.text);
        Assert.Equal(GameDataDB.GetString(10201), main.CardList[0].LabelName.text);
        Assert.True(main.CardList[0].Stars[3].gameObject.activeSelf);
        EngineLoop.Click(buttons.ButtonMonster.gameObject);
        // The monster tab has no open card, so its count is 0 and its first card slot is hidden;
        // the role tab is then selected again.
        Assert.Equal("0", main.LabelMaxCount.text);
        Assert.False(main.CardList[0].gameObject.activeSelf);
        EngineLoop.Click(buttons.ButtonRole.gameObject);

        EngineLoop.Click(main.CardList[0].gameObject);
        UIGuideCardInfo card1 = Gui<UIGuideCardInfo>(app);
        Assert.Equal(GameDataDB.GetString(10201), card1.LabelName.text);
        Assert.Equal(GameDataDB.GetString(GameDataDB.RoleDB.GetData(1).DynNoteID), card1.LabelStory.text);
        EngineLoop.Click(buttons.ButtonInfo2.gameObject);
        Assert.Contains(GameDataDB.GetString(5538) + "12\n", card1.LabelInfo2Note.text);
        Assert.Contains(GameDataDB.GetString(5541) + "2\n", card1.LabelInfo2Note.text);

        EngineLoop.Click(buttons.ButtonStory.gameObject);
        UIGuideStory story = Gui<UIGuideStory>(app);
        Assert.True(story.ButtonStory1.enabled);
        Assert.False(story.ButtonStory2.enabled);
        EngineLoop.Click(story.ButtonStory1.gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("StoryState", GameRun.StateName(app));
        // The story state is started at the GUID that the first story button carries.
        Assert.Equal(9801, ((StoryState)app.GetGameStateByName("StoryState")).iStartGUID);
        // A role's counts go to the card the role names (501 names card 26), here a card whose own
        // role is 501, so the card's GUID and its role's GUID differ.
        GameDataDB.AngelPictureDB.GetData(26).RoleID = 501;
        guide.AddKillCount(501);
        Assert.Equal(1, guide.GetGuideData(26).KillCount);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PetTakesAnotherOfItsUnlockedClasses()
    {
        EOA4Application app = LoadedGame();
        EventCommand.SetPetData(1, 501, 2);
        // Class 9 is added only to the pet's unlocked list, so its button (ArmyButton2) is the
        // only one that enables the change.
        app.m_GameDataSystem.pet.unLockArmy.Add(9);
        app.PushState("ArmyInfoState");
        EngineLoop.Run(0.5f);
        EngineLoop.Click(Gui<UIArmyInfo>(app).ButtonSelectPet.gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("PetInfoState", GameRun.StateName(app));
        UIArmyInfoPet pet = Gui<UIArmyInfoPet>(app);
        // No class has been picked yet, so the change button starts disabled.
        Assert.False(pet.ButtonChangeArmy.isEnabled);

        // the panel's class buttons, one a class of the pet's trees (2, 9, 16, 9, 16)
        EngineLoop.Click(pet.transform.Find("ArmyButton3/Button").gameObject);   // class 16, not unlocked for the pet
        Assert.False(pet.ButtonChangeArmy.isEnabled);
        EngineLoop.Click(pet.transform.Find("ArmyButton1/Button").gameObject);   // its own class
        Assert.False(pet.ButtonChangeArmy.isEnabled);
        EngineLoop.Click(pet.transform.Find("ArmyButton2/Button").gameObject);
        Assert.True(pet.ButtonChangeArmy.isEnabled);
        EngineLoop.Click(pet.ButtonChangeArmy.gameObject);
        Assert.Equal(9, app.m_GameDataSystem.pet.armyGUID);
        // Class 9 is now the pet's own class, so picking it again would change nothing and the
        // button turns off.
        Assert.False(pet.ButtonChangeArmy.isEnabled);
        EngineLoop.Click(pet.ButtonClose.gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("ArmyInfoState", GameRun.StateName(app));
        Assert.Empty(EngineLoop.Errors);
    }
}
