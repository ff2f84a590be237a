/*
 * Base of the effect scripts a story line names (StoryDBF.Script, added by class name to the story
 * screen's objects). An effect removes itself when it is over; while one is on an object or its
 * children the story waits before the next line.
 */
using UnityEngine;

public class StoryEffectBase : MonoBehaviour
{
    /// <summary>
    /// True while an effect script is still running on the object or its children.
    /// </summary>
    public static bool bCheckExeScript(GameObject gameObject)
    {
        return gameObject.GetComponentsInChildren<StoryEffectBase>().Length > 0;
    }
}
