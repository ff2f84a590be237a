// Stands in for NGUI's UIWidgetContainer (the base of buttons, toggles, sliders and lists; here also carrying userData).
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
    public object userData;
}
