/*
 * Holds the references for the job change screen: the change-job, army and page buttons, their
 * labels, the page background names and atlas, and decorative sprites, all assigned from outside.
 * Start tags the three page buttons with userData 0, 1 and 2, so a click handler can tell which
 * page was chosen.
 */
using UnityEngine;
using System.Collections.Generic;

class UIChangeJob : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UIChangeJob";

    public UIButton ButtonChangeJob;
    public UIButton ButtonArmy;
    public UIButton ButtonPage0;
    public UIButton ButtonPage1;
    public UIButton ButtonPage2;

    public UILabel LabelButtonChangeJob;
    public UILabel LabelArmyName;
    public UILabel LabelSpriteArmyIntroduction;

    public UILabel LabelPage0;
    public UILabel LabelPage1;
    public UILabel LabelPage2;

    public UILabel LabelSpriteArmyName;
    public UISprite SpriteButtonArmyBG;
    public UIGrid GridButtonArmyBG; // required grid or table, button and grid move. sprite can not

    [HideInInspector]
    public List<UIButton> ButtonArmys;
    [HideInInspector]
    public List<UISprite> SpriteCheckmarks;

    public List<UIButton> ButtonPages;
    public List<UILabel> LabelPages;

    public Vector3 scaleSize;

    public List<string> pageBGName;// 用于分页切换時的背景名字，故意做成公共变量
    //bg picture
    public string pageBGAtlas;
    public UISprite SpriteRoleListBG;
   
    //---1 rounded rec two
    public UISprite SpriteMotionLeftTop;
    public UISprite SpriteMotionRightBottom;
    UIChangeJob()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    // Use this for initialization
    void Start()
    {
        ButtonPage0.userData = 0;
        ButtonPage1.userData = 1;
        ButtonPage2.userData = 2;
    }
    public static string GetUIName()
    {
    	return GUI_SMARTOBJECT_NAME;
    }	

}
