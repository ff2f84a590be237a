/*
 * One skill: kind, area, target, element, cost and cooldown, texts, icon, buff and the fight prefabs it uses.
 * Flag bits: 0x1 never misses, 0x2 all range, 0x4 stage distance, 0x8 ignores obstacles,
 * 0x10 casts at once, 0x20 a close attack. Buff effects come from BuffAttributeN/BuffValueN.
 */
using System;

///========================================================
///物件名稱:SkillDBF
///檔案名稱:Skill.json
///所屬目錄:DBF/Json/
///========================================================
public class SkillDBF : BaseDBF
{
    public const string AtlasName = "Atlas_Skill01";

    public _SkillType skillType;
    public _TargetArea targetArea;
    public _AbilityTargetType Target;
    public ElementType Element;
    public int Flag;
    public int cost;
    public int Cooldown;
    public int NextSkill;
    public int SummonRoleID;
    public int SkillName;
    public int DynNoteID;
    public int BuffString;
    public int BuffDuration;
    public int BuffAttribute1;
    public int BuffValue1;
    public int BuffAttribute2;
    public int BuffValue2;
    public int BuffAttribute3;
    public int BuffValue3;
    public EffectValue[] BuffEffect = new EffectValue[0];
    public string SkillIcon;
    public string AttackDistance;
    public string EffectRange;
    public string BattleContorler;
    public string SuperSkillHouse;
    public string SuperSkillPlane;
    public int MotionAttackID;

    public SkillDBF() { }

    /// <summary>
    /// Builds BuffEffect from the non-zero BuffValueN with their attributes.
    /// </summary>
    public override void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record)
    {
        int[] attributes = new int[] { BuffAttribute1, BuffAttribute2, BuffAttribute3 };
        int[] values = new int[] { BuffValue1, BuffValue2, BuffValue3 };
        var list = new System.Collections.Generic.List<EffectValue>();
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == 0) continue;
            EffectValue effect = new EffectValue();
            effect.Attribute = (AbilityAttribute)attributes[i];
            effect.Value = values[i];
            list.Add(effect);
        }
        BuffEffect = list.ToArray();
    }

    public _AbilityTargetType TargetType() { return Target; }
    public bool NotMiss() { return (Flag & 0x1) != 0; }
    public bool IsAllRange() { return (Flag & 0x2) != 0; }
    public bool IsStageDistance() { return (Flag & 0x4) != 0; }
    public bool IsDisableDetectObstacle() { return (Flag & 0x8) != 0; }
    public bool isAutoCast() { return (Flag & 0x10) != 0; }
    public bool CountAttack() { return (Flag & 0x20) != 0; }

    public string getAtlasName() { return AtlasName; }

    /// <summary>
    /// The element's sprite in the skill atlas, named after the element.
    /// </summary>
    public string getElementSprite() { return "Element_" + Element.ToString(); }
}
