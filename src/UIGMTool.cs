/*
 * The developer GM panel, created at start; the commands it runs are registered by ClientCommand.
 */
using UnityEngine;

public class UIGMTool : NGUIChildGUI
{
    private const string GUI_SMARTOBJECT_NAME = "UIGMTool";

    private UIGMTool() : base(GUI_SMARTOBJECT_NAME) {}
}
