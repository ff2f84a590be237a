/*
 * Registers the GM console commands of UIGMTool. The code names no command, so there is none to
 * register.
 */
using UnityEngine;

public static class ClientCommand
{
    public static void RegCommand()
    {
    }
}
