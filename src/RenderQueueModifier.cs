/*
 * Draws the 3D model under it just after the UI widget m_target (an avatar shown inside a panel):
 * every renderer's materials take the render queue after the widget's draw call.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
    public UIWidget m_target;

    void LateUpdate()
    {
        if (m_target == null || m_target.drawCall == null)
        {
            return;
        }
        int queue = m_target.drawCall.renderQueue + 1;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            foreach (Material m in r.materials)
            {
                m.renderQueue = queue;
            }
        }
    }
}
