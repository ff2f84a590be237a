/*
 * Skill command menu for one unit. setUnit destroys the old buttons, clones a hidden template once
 * for each skill that has a name, and inserts an idle button with GUID -1 at index 0. It then uses
 * the page layout whose index is the button count minus one and parents the buttons onto that
 * page's nodes. Click and hover handlers find the firing button by its root transform and raise
 * click, hoverover or hoverout with its GUID. Initialize hides the template, resets the menu
 * toggle and stores its play tween. ShowAnimation needs a page chosen by an earlier setUnit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICommand : NGUIChildGUI
{

    public const int IdleStringID = 2006;//待命
    public const string IdleSpriteName = "Skill_0";
    public const string IdleAtlasName = "Atlas_Skill01";

    const string GUI_SMARTOBJECT_NAME = "UICommand";

    public UIToggle MenuToggle;
    UIPlayTween MenuPlayTween;

    /// <summary>
    /// One layout. setUnit uses pages[n-1] for n buttons, so that page needs at least n nodes.
    /// </summary>
    [Serializable]
    public class Page
    {
        public Transform root;
        public Transform[] nodes;
    }
    [Serializable]
    public class SkillButton
    {
        public Transform root;
        public UIButton button;
        public UIEventTrigger eventTrigger;
        public UISprite icon;
        public UISprite element;
        public int GUID;
        public SkillButton()
        {
        }

        /// <summary>
        /// Instantiates the template root, activates it, and finds its icon and element by the
        /// names of the template's sprites. If several children share a name, the last match is
        /// used.
        /// </summary>
        public SkillButton clone()
        {
            SkillButton clone = new SkillButton();
            GameObject CloneObj = Instantiate(this.root.gameObject) as GameObject;
            CloneObj.SetActive(true);
            clone.root = CloneObj.transform;
            clone.button = CloneObj.GetComponentInChildren<UIButton>();
            clone.eventTrigger = CloneObj.GetComponentInChildren<UIEventTrigger>();
            UISprite[] findSprites = CloneObj.GetComponentsInChildren<UISprite>();
            foreach (UISprite findSprite in findSprites)
            {
                if (findSprite.name == icon.name)
                {
                    clone.icon = findSprite;
                }
                if (findSprite.name == element.name)
                {
                    clone.element = findSprite;
                }
            }
            clone.GUID = this.GUID;
            return clone;
        }
    }

    public Page[] pages;
    Page currentPage;

    public SkillButton buttonPattern;
    List<SkillButton> buttons = new List<SkillButton>();

    /// <summary>
    /// Counts only usable skills, the ones with white icons. The idle button is not counted.
    /// </summary>
    [HideInInspector]
    public int buttonCount;

    public delegate void SkillButtonEvent(int GUID);
    public event SkillButtonEvent click;
    public event SkillButtonEvent hoverover;
    public event SkillButtonEvent hoverout;

    UICommand()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public void setUnit(UnitTB unit)
    {
        // A unit that has finished acting gets an empty button list, and the method returns before
        // the count and pages are touched.
        if(unit.IsActionCompleted())
        {
            clearButtons ();
            return;
        }

        buttonCount = 0;
        clearButtons();
        buttons = new List<SkillButton>();

        SkillButton clone;
        // With no attacks left, every skill is greyed. Otherwise a skill is usable only when
        // IsAvailable succeeds for the unit's current MP.
        bool useAble = unit.attackRemain > 0;
        for (int i = 0; i < unit.getSkillSystem().SkillCount(); i++)
        {
            SkillState skill = unit.getSkillSystem().GetSkillByIndex(i);
            // Skills that are null or whose name string is empty get no button.
            if (skill != null && !string.IsNullOrEmpty(GameDataDB.GetString(skill.dbf.SkillName)))
            {
                clone = buttonPattern.clone();
                Utility.ChangeAtlasSprite(clone.icon, skill.dbf.getAtlasName(), skill.dbf.SkillIcon);
                Utility.ChangeAtlasSprite(clone.element, skill.dbf.getAtlasName(), skill.dbf.getElementSprite());
                clone.GUID = skill.dbf.GUID;
                buttons.Add(clone);
                EventDelegate.Add(clone.button.onClick, onClick);
                EventDelegate.Add(clone.eventTrigger.onHoverOver, onHoverOver);
                EventDelegate.Add(clone.eventTrigger.onHoverOut, onHoverOut);
                if (useAble && skill.IsAvailable(unit.ability.MP) == _AbilityStatus.Success)
                {
                    clone.icon.color = Color.white;
                    buttonCount++;
                }
                else
                {
                    // Greyed buttons keep their click and hover handlers, so their events are
                    // still raised.
                    clone.icon.color = new Color(0.1f, 0.1f, 0.1f);
                }
            }
        }
		
		
        // The idle button goes to index 0, so it always takes the first node. It gets a click
        // handler but no hover handlers, and its element sprite is hidden.
        clone = buttonPattern.clone();
        clone.GUID = -1;
        Utility.ChangeAtlasSprite(clone.icon, IdleAtlasName, IdleSpriteName);
        clone.element.enabled = false;
        buttons.Insert(0, clone);
        EventDelegate.Add(clone.button.onClick, onClick);
        foreach(Page page in pages)
        {
            page.root.gameObject.SetActive(false);
        }
        // The idle button makes the count at least 1. For example, 3 skills plus idle gives 4
        // buttons, which selects pages[3].
        if (buttons.Count > 0)
        {
            currentPage = pages[buttons.Count - 1];
            ArrangeButtons();
            // When the toggle is on, the page starts at zero scale. Otherwise it starts at full
            // scale.
            if(MenuToggle.value)
            {
                currentPage.root.localScale = Vector3.zero;
            }
            else
            {
                currentPage.root.localScale = Vector3.one;
            }
        }
    }

    public void ArrangeButtons()
    {
        currentPage.root.gameObject.SetActive(true);
        for (int i = 0; i < buttons.Count; i++ )
        {
            // Each button is reparented onto its node and its local transform is reset, so it sits
            // exactly on that node.
            buttons[i].root.parent = currentPage.nodes[i].transform;
            buttons[i].root.localPosition = Vector3.zero;
            buttons[i].root.localRotation = Quaternion.identity;
            buttons[i].root.localScale = Vector3.one;
        }
    }
    public override void Initialize()
    {
        base.Initialize();
        buttonPattern.root.gameObject.SetActive(false);
        MenuToggle.value = false;
        MenuPlayTween = MenuToggle.GetComponent<UIPlayTween>();
    }

    public void onClick()
    {
        // The lookup matches the firing component's transform against the clone roots. It finds a
        // button only when the component sits on a clone's root object; otherwise no event is
        // raised.
        SkillButton button = getSkillButton(UIButton.current.transform);
        if (button != null && click != null)
        {
            click(button.GUID);
        }
    }
	
    public void onHoverOver()
    {
        SkillButton button = getSkillButton(UIEventTrigger.current.transform);
        if (button != null && hoverover != null)
        {
            hoverover(button.GUID);
        }
    }

    public void onHoverOut()
    {
        SkillButton button = getSkillButton(UIEventTrigger.current.transform);
        if (button != null && hoverout != null)
        {
            hoverout(button.GUID);
        }
    }
    SkillButton getSkillButton(Transform trans)
    {
        foreach (SkillButton button in buttons)
        {
            if (button.root == trans)
            {
                return button;
            }
        }
        return null;
    }
    /// <summary>
    /// Removes this panel's handlers from each clone, destroys the clone objects, and empties the
    /// list.
    /// </summary>
    void clearButtons()
    {
        foreach (SkillButton button in buttons)
        {
            EventDelegate.Remove(button.button.onClick, onClick);
            EventDelegate.Remove(button.eventTrigger.onHoverOver, onHoverOver);
            EventDelegate.Remove(button.eventTrigger.onHoverOut, onHoverOut);
            Destroy(button.root.gameObject);
        }
        buttons.Clear();
    }

    public override void ShowAnimation(GameObject obj)
    {
    	
        // With the toggle off, the tween starts from factor 1 and plays backward. With the toggle
        // on, a backward tween is flipped forward, then snapped to factor 1 and disabled, so it
        // rests at its end value.
        TweenScale tween = currentPage.root.GetComponent<TweenScale>();
        if (!MenuToggle.value)
        {
            tween.tweenFactor = 1f;
            tween.PlayReverse();
        }
        else
        {
            if (tween.amountPerDelta < 0)
            {
                tween.Toggle();
            }
            tween.tweenFactor = 1f;
            tween.enabled = false;
        }
    	
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
