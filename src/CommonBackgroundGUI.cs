/*
 * A GUI panel shown over the shared common background: enableCommonBackground starts on.
 */
using UnityEngine;

public class CommonBackgroundGUI : NGUIChildGUI
{
    private CommonBackgroundGUI() : base("CommonBackgroundGUI") {}

    protected CommonBackgroundGUI(string guiName) : base(guiName)
    {
        enableCommonBackground = true;
    }
}
