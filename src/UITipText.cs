/*
 * Shows the string-table text numbered tipTextNO as a tooltip and clears it on hover.
 */
using UnityEngine;

public class UITipText : MonoBehaviour
{
    public int tipTextNO = 0;
    public string tipText = string.Empty;
    
    void OnTooltip()
    {
        UITooltip.ShowText(GameDataDB.GetString(tipTextNO));
    }

    void OnHover()
    {
        UITooltip.ShowText(string.Empty);
    }
}
