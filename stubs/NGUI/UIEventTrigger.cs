// Stands in for NGUI's UIEventTrigger (event lists run when the hover message reaches its object).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();

    void OnHover(bool isOver)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(isOver ? onHoverOver : onHoverOut); }
        finally { current = null; }
    }
}
