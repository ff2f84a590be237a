/*
 * The big map's menu jobs (issue 9): the army screen, the army tree and class change, the pet,
 * the unit info panel and the angel guide. The big map's scene is not written, so each test
 * opens the state over a loaded game as the big map's buttons would.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ArmyTests
{
    // Boots to the menu and gives the game the troop that the new-game script gives.
    static EOA4Application LoadedGame(int money = 1000)
    {
        EOA4Application app = GameRun.Boot();
        GameDataSystem data = app.m_GameDataSystem;
        data.NewGame();
        data.AddNewRole(1);
        data.AddNewRole(7);
        data.AddToMyArmys(2);
        data.leaderID = 1;
        data.AddMoney(money);
        return app;
    }

    // The panel as its prefab holds it: each list of widgets with n slots (a blank prefab has one).
    static T Panel<T>(EOA4Application app, int n) where T : Component
    {
        T gui = app.guiManager.AddGUI<T>(typeof(T).Name);
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type e = f.FieldType.IsArray ? f.FieldType.GetElementType()
                : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : null;
            if (e == null || !typeof(Component).IsAssignableFrom(e)) continue;
            IList slots = f.FieldType.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(f.FieldType);
            for (int i = 0; i < n; i++)
            {
                GameObject go = new GameObject(f.Name + i);
                go.transform.parent = gui.transform;
                Component c = typeof(Transform).IsAssignableFrom(e) ? go.transform : go.AddComponent(e);
                if (f.FieldType.IsArray) slots[i] = c; else slots.Add(c);
            }
            f.SetValue(gui, slots);
        }
        return gui;
    }

    // The member list's 8 slots, and the unit panel's skill icons that hear hovering.
    static void UnitPanels(EOA4Application app)
    {
        Panel<UIMemberList>(app, 8);
        foreach (UISprite icon in Panel<UIUnitInfo>(app, 8).skillIcon) icon.gameObject.AddComponent<UIEventTrigger>();
    }

    static T Gui<T>(EOA4Application app) where T : Component
    {
        return (T)app.guiManager.GetGUI(typeof(T).Name);
    }

    [Fact]
    public void ArmyInfoShowsThePartyAndSetsTheLeader()
    {
        EOA4Application app = LoadedGame(750);
        UnitPanels(app);
        app.PushState("ArmyInfoState");
        EngineLoop.Run(1f);
        Assert.Equal("ArmyInfoState", GameRun.StateName(app));
        UIArmyInfo info = Gui<UIArmyInfo>(app);
        Assert.Equal("750", info.LabelMoney.text);
        Assert.Equal(GameDataDB.GetString(17001), info.LabelRankName.text);
        UIUnitInfo unit = Gui<UIUnitInfo>(app);
        RoleAbility ab = app.m_GameDataSystem.CreateRoleAbility(1, 2, 1);
        Assert.Equal(Mathf.Round(ab.ATK).ToString(), unit.LabelAdvanceATKValue.text);

        UIMemberList members = Gui<UIMemberList>(app);
        int second = members.GetResultList()[0].roledata.roleGUID == 1 ? 1 : 0;
        EngineLoop.Click(members.ButtonMembers[second].gameObject);
        Assert.True(info.ButtonSelectLeader.isEnabled);
        EngineLoop.Click(info.ButtonSelectLeader.gameObject);
        Assert.Equal(7, app.m_GameDataSystem.leaderID);
        Assert.False(info.ButtonSelectLeader.isEnabled);
        Assert.Empty(EngineLoop.Errors);
    }

    // Opens the army tree of the first member (role 1, army 2), as the army screen's button does.
    static UIArmyTree OpenTree(EOA4Application app)
    {
        UnitPanels(app);
        foreach (UIButton page in Panel<UIArmyTree>(app, 11).PageButtons) page.gameObject.AddComponent<UIToggle>();
        app.PushState("ArmyInfoState");
        EngineLoop.Run(0.5f);
        EngineLoop.Click(Gui<UIArmyInfo>(app).ButtonSelectRole.gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("ArmyTreeState", GameRun.StateName(app));
        return Gui<UIArmyTree>(app);
    }

    static int ButtonOf(UIArmyTree tree, int army)
    {
        for (int i = 0; i < 11; i++) if (tree.GetArmyIDByBtnIndex(i) == army) return i;
        return -1;
    }

    [Fact]
    public void ArmyTreeLearnsAClassForItsCostAndChangesToIt()
    {
        EOA4Application app = LoadedGame(1000);
        app.m_GameDataSystem.AddToMyArmys(9);
        UIArmyTree tree = OpenTree(app);
        EngineLoop.Click(tree.ArmyButtons[ButtonOf(tree, 9)].gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("ChangeJobState", GameRun.StateName(app));
        Component changeJob = app.guiManager.GetGUI("UIChangeJob");
        EngineLoop.Click(((UIButton)changeJob.GetType().GetField("ButtonChangeJob").GetValue(changeJob)).gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        EngineLoop.Click(Gui<UIOKCancelBox>(app).ButtonOK.gameObject);
        EngineLoop.Run(0.5f);
        RoleData role = app.m_GameDataSystem.GetRole(1);
        Assert.Equal(800, app.m_GameDataSystem.GetMoney());
        Assert.Contains(9, role.unLockArmy);
        Assert.Equal(9, role.armyGUID);
        Assert.Empty(EngineLoop.Errors);
        // the motion's fade then works on the battle field's cameras, a scene's objects not built here
        bool played = false;
        for (int i = 0; i < 300 && !played; i++) { EngineLoop.Frame(); played = GameRun.StateName(app) == "PlayMotionState"; }
        Assert.True(played, "the change motion plays");
    }

    [Fact]
    public void AClassNotOwnedByTheTroopShowsWhyInABox()
    {
        EOA4Application app = LoadedGame();
        UIArmyTree tree = OpenTree(app);
        EngineLoop.Click(tree.ArmyButtons[ButtonOf(tree, 16)].gameObject);
        EngineLoop.Run(0.5f);
        Assert.Equal("OKCancelBoxState", GameRun.StateName(app));
        Assert.Equal(2, app.m_GameDataSystem.GetRole(1).armyGUID);
    }

    [Fact]
    public void UnlockRulesNameEachMissingNeed()
    {
        EOA4Application app = LoadedGame(100);
        UIArmyTree tree = OpenTree(app);
        string msg;
        Assert.Equal(ENUM_UnlockResult.Error_Money | ENUM_UnlockResult.Error_NotUnlock, tree.CheckUnlockRules(9, out msg));
        app.m_GameDataSystem.AddToMyArmys(9);
        app.m_GameDataSystem.AddMoney(100);
        Assert.Equal(ENUM_UnlockResult.Success, tree.CheckUnlockRules(9, out msg));
        GameDataDB.ArmyDB.GetData(9).TroopLv = 2;
        Assert.Equal(ENUM_UnlockResult.Error_Troop, tree.CheckUnlockRules(9, out msg));
        GameDataDB.ArmyDB.GetData(9).TroopLv = 1;
        tree.GetSelectRole().roledata.unLockArmy.Remove(2);
        Assert.Equal(ENUM_UnlockResult.Error_Army, tree.CheckUnlockRules(9, out msg));
    }
}
