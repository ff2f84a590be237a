/*
 * Builds and drives a floating status bar. The constructor clones the given template, makes the
 * clone active, finds the HP and MP sliders and the standby sprite among its children by name, and
 * hides that sprite. Update then sets the fill ratios, position, standby icon, visibility and
 * scale each time it is called. Update and Visible need a constructor that was given a non-null
 * template, because Root is only set in that case.
 */
using System;
using UnityEngine;

public class TitleBar
{
    public GameObject Root;
    public UISlider HPBar;
    public UISlider MPBar;
    public UISprite Icon;

    public TitleBar(GameObject obj)
    {
        if (obj != null)
        {
            Root = UnityEngine.Object.Instantiate(obj) as GameObject;
            Root.SetActive(true);
            UISlider[] findSliders = Root.gameObject.GetComponentsInChildren<UISlider>();
            foreach (UISlider findSlider in findSliders)
            {
                // If several child sliders share one of these names, the last one found is kept.
                if (findSlider.name == "ProgressBarHP")
                {
                    HPBar = findSlider;
                }
                else if (findSlider.name == "ProgressBarMP")
                {
                    MPBar = findSlider;
                }
            }
            UISprite[] findSprites = Root.gameObject.GetComponentsInChildren<UISprite>();
            foreach (UISprite findSprite in findSprites)
            {
                if (findSprite.name == "Sprite(Standby)")
                {
                    Icon = findSprite;
                }
            }
            if(Icon != null)
            {
                // The standby icon starts hidden, and Update later shows it to match
                // ActionCompleted.
                Icon.gameObject.SetActive(false);
            }
        }
    }

    public bool Visible
    {
        set
        {
            Root.SetActive(value);
        }
        get
        {
            return Root.activeSelf;
        }
    }
    public void Update(int HP, int MaxHP, int MP, int MaxMP, Vector3 Position, bool ActionCompleted , bool isVisible , float Scale)
    {
        // Each fill ratio is current over maximum. For example, 30 HP of 120 gives a value of
        // 0.25.
        HPBar.value = (float)HP / (float)MaxHP;
        MPBar.value = (float)MP / (float)MaxMP;
        Root.transform.position = Position;
        if(Icon != null)
        {
            Icon.gameObject.SetActive(ActionCompleted);
        }
        Visible = isVisible;
        Root.transform.localScale = new Vector3(Scale, Scale, Scale);
    }
}
