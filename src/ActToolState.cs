/*
 * Builds the action preview scene when the state begins. An attacking and a defending avatar are
 * made from the debug settings' act tool data, first from role and army and, if that gives null,
 * from role alone. Each one is placed at zero offset under the scene objects named Source and
 * Target, and a UnitAnimation is added to that parent. Those two objects must exist in the loaded
 * scene, since GameObject.Find returns null and the transform access then throws.
 */
using GameFramework;
using UnityEngine;

public class ActToolState : EOA4ScenesState
{
    public ActToolState(string name,string sceneName, GameApplication gameApplication) : base(name, sceneName, gameApplication)
    {

    }

    public override void begin()
    {
        GameObject sourceUnit = Avatar.GenerateAvatar(gameApplication.m_DebugSetting.actToolData.AttackRole, gameApplication.m_DebugSetting.actToolData.AttackArmy);
        if (null == sourceUnit)
        {
            sourceUnit = Avatar.GenerateAvatar(gameApplication.m_DebugSetting.actToolData.AttackRole);
        }
        GameObject targetUnit = Avatar.GenerateAvatar(gameApplication.m_DebugSetting.actToolData.DefenseRole, gameApplication.m_DebugSetting.actToolData.DefenseArmy);
        if (null == targetUnit)
        {
            targetUnit = Avatar.GenerateAvatar(gameApplication.m_DebugSetting.actToolData.DefenseRole);
        }

        // A unit that failed both ways is skipped, leaving its anchor with no UnitAnimation.
        if (null != sourceUnit)
        {
            GameObject AttacksRoot = GameObject.Find("Source");
            sourceUnit.transform.parent = AttacksRoot.transform;
            // Zeroing the local position and rotation makes the unit take the placement and facing
            // of its anchor object.
            sourceUnit.transform.localPosition = Vector3.zero;
            sourceUnit.transform.localRotation = Quaternion.identity;
            AttacksRoot.AddComponent<UnitAnimation>();
        }

        if (null != targetUnit)
        {
            GameObject DefensesRoot = GameObject.Find("Target");
            targetUnit.transform.parent = DefensesRoot.transform;
            targetUnit.transform.localPosition = Vector3.zero;
            targetUnit.transform.localRotation = Quaternion.identity;
            DefensesRoot.AddComponent<UnitAnimation>();
        }

    }
}
