/*
 * The game options kept in settings.ini's Game section.
 */
using UnityEngine;

public class NormalSetting
{
    // Battle cut-ins (support skill show) are played.
    public bool m_bSupSkillShow = UISystemSetting.DefaultSupSkill;
    // Where the command panel sits in battle.
    public Vector2 m_UICommandPosition;
    // Story dialogue goes on by itself.
    public bool m_bAutoPlayUIStory = UISystemSetting.DefaultAutoPlayStory;
}
