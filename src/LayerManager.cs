/*
 * The render layers the game puts objects on: UI, units (player, AI, hidden AI, dead), obstacles,
 * and the layers the super-skill and class-change cameras draw alone.
 */
using UnityEngine;

public static class LayerManager
{
    const int LAYER_UI = 5;
    const int LAYER_UNIT = 8;
    const int LAYER_UNIT_AI = 9;
    const int LAYER_UNIT_AI_INVISIBLE = 10;
    const int LAYER_UNIT_DIE = 11;
    const int LAYER_OBSTACLE = 12;
    const int LAYER_SUPER_SKILL = 13;
    const int LAYER_CHANGE_JOB = 14;

    public static int GetLayerUI() { return LAYER_UI; }
    public static int GetLayerUnit() { return LAYER_UNIT; }
    public static int GetLayerUnitAI() { return LAYER_UNIT_AI; }
    public static int GetLayerUnitAIInvisible() { return LAYER_UNIT_AI_INVISIBLE; }
    public static int GetLayerUnitDie() { return LAYER_UNIT_DIE; }
    public static int GetLayerObstacle() { return LAYER_OBSTACLE; }
    public static int GetLayerSuperSkill() { return LAYER_SUPER_SKILL; }
    public static int GetLayerChangeJob() { return LAYER_CHANGE_JOB; }
}
