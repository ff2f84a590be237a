/*
 * Adds credit entries: each AddStaffData call clones StaffPrefab under this object, fills in its
 * title and name list, sets its TweenTransform to run for lifeTime seconds and destroys the clone
 * when that time ends.
 */
using UnityEngine;

public class UIStaff : NGUIChildGUI
{
    #region Variable

    private const string GUI_SMARTOBJECT_NAME = "UIStaff";

    public StaffData StaffPrefab;
    public float lifeTime;
    public UIWidget Up;

    #endregion

    #region Property - Get / Set 屬性存取
    #endregion

    #region Unity Fun - Unity 內建程式
    #endregion

    #region UIStaff Fun - 類別相關程式
    private UIStaff() : base(GUI_SMARTOBJECT_NAME)
    {
    }
    public void AddStaffData(string title,string nameList)
    {
        GameObject go = NGUITools.AddChild(this.gameObject, StaffPrefab.gameObject);
        go.SetActive(true);
        StaffData data = go.GetComponent<StaffData>();
        data.Title.text = title;
        data.NameList.text = nameList;
        TweenTransform tween = data.GetComponent<TweenTransform>();
        tween.duration = lifeTime;

        // The destroy delay equals the tween duration, so each entry is removed when its tween
        // finishes.
        Destroy(go, lifeTime);
    }

    #endregion
}
