/*
 * Registers the GM console commands of UIGMTool, of which there are none.
 */
using UnityEngine;

public static class ClientCommand
{
    public static void RegCommand()
    {
    }
}
