/*
 * At Start, adds a UITipText to the object of each listed collider, pairing colliderList[i] with
 * string number stringList[i]. For this, stringList needs at least as many items as colliderList.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITipGroup : MonoBehaviour
{
    public List<Collider> colliderList;
    public List<int> stringList;

    void Start()
    {
        for (var i = 0; i < colliderList.Count; i++)
        {
            var go = colliderList[i].gameObject;
            var uiTipText = go.AddComponent<UITipText>();
            uiTipText.tipTextNO = stringList[i];
        }
    }   
}
