/*
 * Temporarily swaps a UISprite's sprite name. ChangeSprite adds this component or reuses it, Save
 * records the original name and restarts the timer, and Restore writes that name back when the
 * time runs out.
 */
using UnityEngine;

public class SpriteSetRestore : ChangeAndRestore
{
    string m_orgSprite;

    public SpriteSetRestore()
    {
        m_orgSprite = null;
    }

    public override bool Save( float t )
    {
        UISprite sp = gameObject.GetComponent<UISprite>();
        if (sp == null)
            return false;
        base.Save(t);
        // Only the first name is kept, so a second ChangeSprite before the time runs out restarts
        // the timer and still restores the original.
        if (m_orgSprite == null)
            m_orgSprite = sp.spriteName;
        return true;
    }

    public override void Restore()
    {
        UISprite sp = GetComponent<UISprite>();
        sp.spriteName = m_orgSprite;
    }

    /// <summary>
    /// 改变sprite
    /// </summary>
    public static bool ChangeSprite( GameObject obj, float time, string spritePath )
    {
        if (null == obj || time <= 0.0f)
            return false;

        UISprite sp = obj.GetComponent<UISprite>();
        if (sp == null)
            return false;

        SpriteSetRestore spRestore = obj.GetComponent<SpriteSetRestore>();
        if (null == spRestore)
            spRestore = obj.AddComponent<SpriteSetRestore>();

        if (!spRestore.Save(time))
            return false;

        sp.spriteName = spritePath;

        return true;
    }
}
