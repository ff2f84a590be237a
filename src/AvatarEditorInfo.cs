/*
 * Builds an avatar model under this object, in play mode or in the editor, from a role or army
 * record. Rebuild runs on Awake: it clears existing children, takes the army from the role's game
 * data entry when the role is known, and hands it to RebuildRole. RebuildRole generates the model
 * and parents it here at the local origin; for an army with a separate cutscene army, it uses the
 * cutscene parts and merges in that body's animation clips.
 */
using UnityEngine;

[RequireComponent(typeof(UnitAnimation))]
public class AvatarEditorInfo : MonoBehaviour
{
    /// <summary>
    /// Role id looked up in both the game data role list and the role table; buildArmyGUID is used
    /// only when the role list has no entry for it.
    /// </summary>
    public int buildRoleGUID;
    public int buildArmyGUID;

    /// <summary>
    /// 重新建立物件
    /// </summary>
    public void Rebuild()
    {
        RemoveChildObj();
        if (EOA4Application.instance.m_GameDataSystem.roleList.ContainsKey(buildRoleGUID))
        {
            this.RebuildRole(EOA4Application.instance.m_GameDataSystem.roleList[buildRoleGUID].armyGUID);
        }
        else
        {
            this.RebuildRole(buildArmyGUID);
        }
    }

    void Awake()
    {
        Rebuild();
    }

    public void RemoveChildObj()
    {
        // 初始化Transform的Array，以Play mode Rebuild
        Transform[] children = new Transform[transform.childCount];
        // The children are copied to an array first because destroying them immediately in edit
        // mode shrinks childCount while looping.
        for (int i = 0; i < transform.childCount; i++)
        {
            children[i] = transform.GetChild(i);
        }
        // 刪除所有舊有模型
        for (int i = 0; i < children.Length; i++)
        {
            // Hidden at once because Destroy only takes effect at frame end; edit mode needs
            // DestroyImmediate, as Destroy cannot be used outside play mode.
            children[i].gameObject.SetActive(false);
            if (Application.isPlaying)
            {
                Object.Destroy(children[i].gameObject);
            }
            else
            {
                Object.DestroyImmediate(children[i].gameObject);
            }
        }
    }

    public void RebuildRole(int armyGUID)
    {
        int playArmyGUID = armyGUID;
        ArmyDBF armyData = GameDataDB.ArmyDB.GetData(armyGUID);
        if (armyData != null)
        {
            // With no army record the id stays unchanged, so the cutscene branch below, which
            // dereferences the clone, is not entered.
            playArmyGUID = armyData.ForCutSceneArmyGUID;
        }
        RoleDBF roleData = GameDataDB.RoleDB.GetData(buildRoleGUID);
        // A clone is edited so the table's army record keeps its own parts.
        ArmyDBF dataOfEditorAvatar = armyData == null ? null : armyData.Clone();
        if (playArmyGUID != armyGUID)
        {
            dataOfEditorAvatar.ClearParts();
            dataOfEditorAvatar.Parts1 = dataOfEditorAvatar.ForCutSceneParts1;
            dataOfEditorAvatar.Parts2 = dataOfEditorAvatar.ForCutSceneParts2;
        }
        GameObject result = Avatar.GenerateAvatar(roleData, dataOfEditorAvatar);
        if (result == null)
        {
            UnityEngine.Debug.LogError("重建角色錯誤，請重新載入DBF或確認角色資料是否正確!!");
        }
        else
        {
            if (playArmyGUID != armyGUID)
            {
                ArmyDBF playArmyData = GameDataDB.ArmyDB.GetData(playArmyGUID);
                GameObject tempPlayer = ResourceManager.Instance.GetPlayer(playArmyData.Body, true);
                Animation resultAni = result.GetComponentInChildren<Animation>();
                Animation tempAni = tempPlayer.GetComponentInChildren<Animation>();
                if (resultAni && tempAni)
                {
                    foreach (AnimationState state in tempAni)
                    {
                        // Only clips the generated model lacks are added, as copies, so its own
                        // clips with the same name are kept.
                        if (null == resultAni.GetClip(state.name))
                        {
                            resultAni.AddClip(Instantiate(state.clip) as AnimationClip, state.name);
                        }
                    }
                    resultAni.gameObject.name = tempAni.gameObject.name;
                }
                if (Application.isPlaying)
                {
                    Object.Destroy(tempPlayer);
                }
                else
                {
                    Object.DestroyImmediate(tempPlayer);
                }
            }

            result.transform.parent = this.transform;
            result.transform.localPosition = Vector3.zero;
            result.transform.localRotation = Quaternion.identity;
        }
    }
}
