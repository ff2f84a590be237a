/*
 * Records which part objects and materials an avatar was built from, and later swaps those
 * materials on its skinned renderers. Part names are kept as strings set by the Set methods, while
 * materials sit in allMaterial as entries keyed by part keys such as "AvatarBody" or
 * "RAvatarParts1". The replaceMaterial overloads find renderer slots whose material name contains
 * a recorded material's name, put new materials there, and update the record so the next swap
 * matches the new names. SetMask uses the same records to switch face slots to a mask material and
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarInfo : MonoBehaviour
{
    /// <summary>
    /// Serializable so the list of entries is saved with the component in scenes and prefabs.
    /// </summary>
    [System.Serializable]
    private class MaterialData
    {
        public string Key;
        public Material[] Materials;
        public string materialName;

        public MaterialData(string key, Material[] materials)
        {
            Key = key;
            // The array keeps the source length, with null entries left null, so index j lines up
            // with the replacement array passed to replaceMaterial.
            Materials = new Material[materials.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                if (null != materials[i])
                {
                    Materials[i] = materials[i];
                    if (string.IsNullOrEmpty(materialName))
                    {
                        // Only the first non-null material names the entry; Unity appends "
                        // (Instance)" to per-renderer copies, so "Skin_A (Instance)" is stored as
                        // "Skin_A".
                        materialName = materials[i].name.Replace(" (Instance)", string.Empty);
                    }
                }
            }
            if (string.IsNullOrEmpty(materialName))
            {
                materialName = string.Empty;
            }
        }
    }

    [SerializeField]
    private string BodyName = string.Empty;
    [SerializeField]
    private string HairName = string.Empty;
    [SerializeField]
    private string FaceName = string.Empty;
    [SerializeField]
    private string Parts1Name = string.Empty;
    [SerializeField]
    private string Parts2Name = string.Empty;
    [SerializeField]
    private string Parts3Name = string.Empty;
    [SerializeField]
    private string RParts1Name = string.Empty;
    [SerializeField]
    private string RParts2Name = string.Empty;
    [SerializeField]
    private string RParts3Name = string.Empty;
    [SerializeField]
    private string FittingName = string.Empty;
    [SerializeField]
    private string BlessEffectName = string.Empty;
    /// <summary>
    /// One entry per key is expected: addPartOfMaterials removes any entry with the same key before
    /// adding.
    /// </summary>
    [SerializeField]
    private List<MaterialData> allMaterial = new List<MaterialData>();

    /// <summary>
    /// 給UnitEditor編輯用的藥用
    /// </summary>
    public string BodyMaterial
    {
        get
        {
            // Returns the name recorded for the body key, or an empty string when no entry exists;
            // the other material properties below do the same for their own keys.
            MaterialData mData = getPartOfMaterialData("AvatarBody");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string FaceMaterial
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("AvatarFace");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string HairMaterial
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("AvatarHair");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string Parts1Material
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("AvatarParts1");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string Parts2Material
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("AvatarParts2");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string Parts3Material
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("AvatarParts3");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string RParts1Material
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("RAvatarParts1");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string RParts2Material
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("RAvatarParts2");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }
    public string RParts3Material
    {
        get
        {
            MaterialData mData = getPartOfMaterialData("RAvatarParts3");
            return mData == null ? string.Empty : mData.materialName;
        }
        set
        {
        }
    }

    public string Body
    {
        get
        {
            return BodyName;
        }
    }

    public string Hair
    {
        get
        {
            return HairName;
        }
    }

    public string Face
    {
        get
        {
            return FaceName;
        }
    }

    public string Parts1
    {
        get
        {
            return Parts1Name;
        }
    }

    public string Parts2
    {
        get
        {
            return Parts2Name;
        }
    }

    public string Parts3
    {
        get
        {
            return Parts3Name;
        }
    }
    public string RParts1
    {
        get
        {
            return RParts1Name;
        }
    }

    public string RParts2
    {
        get
        {
            return RParts2Name;
        }
    }

    public string RParts3
    {
        get
        {
            return RParts3Name;
        }
    }

    public string Fitting
    {
        get
        {
            return FittingName;
        }
    }

    public string BlessEffect
    {
        get
        {
            return BlessEffectName;
        }
    }

    private Material[] getPartOfMaterials(string key)
    {
        MaterialData mData = getPartOfMaterialData(key);
        if (mData != null)
        {
            return mData.Materials;
        }
        return null;
    }

    private MaterialData getPartOfMaterialData(string key)
    {
        // Linear search over a snapshot that returns the first entry with a matching key, or null
        // when none matches.
        MaterialData[] datas = allMaterial.ToArray();
        foreach (MaterialData data in datas)
        {
            if (data.Key == key)
            {
                return data;
            }
        }
        return null;
    }

    public void addPartOfMaterials(string key, Material[] partSMR)
    {
        // Removing first keeps a single entry per key, so getPartOfMaterialData cannot return an
        // older entry.
        removePartOfMaterials(key);
        allMaterial.Add(new MaterialData(key, partSMR));
    }

    public bool removePartOfMaterials(string key)
    {
        bool hasFind = false;
        // Iterates a copy because removing from the list inside a foreach over it would throw;
        // every entry with the key is removed, not just the first.
        MaterialData[] datas = allMaterial.ToArray();
        foreach (MaterialData data in datas)
        {
            if (data.Key == key)
            {
                allMaterial.Remove(data);
                hasFind = true;
            }
        }
        return hasFind;
    }

    public void replaceMaterial(string body, string face, string hair, string parts1, string parts2, string parts3, string rparts1, string rparts2, string rparts3)
    {
        // Only the first SkinnedMeshRenderer found on this object or its children is changed.
        SkinnedMeshRenderer renderer = GetComponentInChildren<SkinnedMeshRenderer>();

        // A null or empty name leaves that part's material as it is.
        if (body != null && 0 < body.Length)
        {
            replaceMaterial(renderer, "AvatarBody", body);
        }
        if (face != null && 0 < face.Length)
        {
            replaceMaterial(renderer, "AvatarFace", face);
        }
        if (hair != null && 0 < hair.Length)
        {
            replaceMaterial(renderer, "AvatarHair", hair);
        }
        if (parts1 != null && 0 < parts1.Length)
        {
            replaceMaterial(renderer, "AvatarParts1", parts1);
        }
        if (parts2 != null && 0 < parts2.Length)
        {
            replaceMaterial(renderer, "AvatarParts2", parts2);
        }
        if (parts3 != null && 0 < parts3.Length)
        {
            replaceMaterial(renderer, "AvatarParts3", parts3);
        }


        if (rparts1 != null && 0 < rparts1.Length)
        {
            replaceMaterial(renderer, "RAvatarParts1", rparts1);
        }
        if (rparts2 != null && 0 < rparts2.Length)
        {
            replaceMaterial(renderer, "RAvatarParts2", rparts2);
        }
        if (rparts3 != null && 0 < rparts3.Length)
        {
            replaceMaterial(renderer, "RAvatarParts3", rparts3);
        }
    }

    /// <summary>
    /// 角色替換材質(以名稱替換,但需要指定給Avatar用的Key)
    /// </summary>
    /// <param name="render"></param>
    /// <param name="key"></param>
    /// <param name="materialName"></param>
    public void replaceMaterial(SkinnedMeshRenderer render, string key, string materialName)
    {
        // When the material cannot be loaded nothing changes, neither the renderer nor the record.
        Material tragetMaterial = ResourceManager.Instance.GetMaterial(materialName, true);
        if (null != tragetMaterial)
        {
            Material[] materialsArray = new Material[1] { tragetMaterial };
            // The swap runs before the record is updated because it matches renderer slots against
            // the materials recorded so far.
            replaceMaterial(render, key, materialsArray);
            MaterialData materialData = this.getPartOfMaterialData(key);
            // The record is only updated when the key already has an entry; the swap above returns
            // early without one, so an unknown key changes nothing.
            if (materialData != null)
            {
                materialData.materialName = materialName;
                materialData.Materials = materialsArray;
            }
        }
    }

    /// <summary>
    /// 角色替換材質(以物件替換,但需要指定給Avatar用的Key)
    /// </summary>
    /// <param name="render"></param>
    /// <param name="key"></param>
    /// <param name="tragetMaterials"></param>
    public void replaceMaterial(SkinnedMeshRenderer render, string key, Material[] tragetMaterials)
    {
        Material[] sourceMaterials = getPartOfMaterials(key);
        // Without a recorded entry for the key there is nothing to match against, so the renderer
        // is left untouched.
        if (sourceMaterials == null) { return; }
        List<Material> materialList;
        if (Application.isPlaying)
        {
            // In play mode materials gives per-renderer copies; in the editor sharedMaterials is
            // read so no instances are created just for reading.
            materialList = new List<Material>(render.materials);

        }
        else
        {
            materialList = new List<Material>(render.sharedMaterials);

        }
        for (int i = 0; i < materialList.Count; i++)
        {
            for (int j = 0; j < sourceMaterials.Length; j++)
            {
                // Matching is by substring so a copy named "Skin_A (Instance)" matches the
                // recorded "Skin_A"; a slot takes the first recorded material that matches.
                if (null != materialList[i] && null != sourceMaterials[j] && materialList[i].name.Contains(sourceMaterials[j].name))
                {
                    // Recorded index j maps to replacement index j; for example with recorded
                    // [Skin_A, Eye_B] and replacement [Skin_C], a slot matching Eye_B (j = 1)
                    // stays unchanged because the replacement has only one entry.
                    if (tragetMaterials.Length > j)
                        materialList[i] = tragetMaterials[j];
                    break;
                }
            }
        }
        // The whole array is assigned back because changes to the list do not reach the renderer.
        render.materials = materialList.ToArray();
    }

    public void SetBody(GameObject BodygameObject)
    {
        // Only the object's name is stored, with an empty string meaning no object; the other Set
        // methods below follow the same rule for their parts.
        if (null == BodygameObject)
        {
            BodyName = string.Empty;
        }
        else
        {
            BodyName = BodygameObject.name;
        }
    }

    public void SetHair(GameObject HairgameObject)
    {
        if (null == HairgameObject)
        {
            HairName = string.Empty;
        }
        else
        {
            HairName = HairgameObject.name;
        }
    }

    public void SetFace(GameObject FacegameObject)
    {
        if (null == FacegameObject)
        {
            FaceName = string.Empty;
        }
        else
        {
            FaceName = FacegameObject.name;
        }
    }

    public void SetParts1(GameObject Parts1gameObject)
    {
        if (null == Parts1gameObject)
        {
            Parts1Name = string.Empty;
        }
        else
        {
            Parts1Name = Parts1gameObject.name;
        }
    }

    public void SetParts2(GameObject Parts2gameObject)
    {
        if (null == Parts2gameObject)
        {
            Parts2Name = string.Empty;
        }
        else
        {
            Parts2Name = Parts2gameObject.name;
        }
    }

    public void SetParts3(GameObject Parts3gameObject)
    {
        if (null == Parts3gameObject)
        {
            Parts3Name = string.Empty;
        }
        else
        {
            Parts3Name = Parts3gameObject.name;
        }
    }

    public void SetRParts1(GameObject RParts1gameObject)
    {
        if (null == RParts1gameObject)
        {
            RParts1Name = string.Empty;
        }
        else
        {
            RParts1Name = RParts1gameObject.name;
        }
    }

    public void SetRParts2(GameObject RParts2gameObject)
    {
        if (null == RParts2gameObject)
        {
            RParts2Name = string.Empty;
        }
        else
        {
            RParts2Name = RParts2gameObject.name;
        }
    }

    public void SetRParts3(GameObject RParts3gameObject)
    {
        if (null == RParts3gameObject)
        {
            RParts3Name = string.Empty;
        }
        else
        {
            RParts3Name = RParts3gameObject.name;
        }
    }

    public void SetFitting(GameObject FittinggameObject)
    {
        if (null == FittinggameObject)
        {
            FittingName = string.Empty;
        }
        else
        {
            FittingName = FittinggameObject.name;
        }
    }

    public void SetBlessEffect(GameObject BlessEffectgameObject)
    {
        if (null == BlessEffectgameObject)
        {
            BlessEffectName = string.Empty;
        }
        else
        {
            BlessEffectName = BlessEffectgameObject.name;
        }
    }

    public void SetMask(Material mask, bool offMask)
    {
        // The mask has its own entry under "AvatarMask", whose name tracks which material
        // currently fills the face slots.
        MaterialData targetData = getPartOfMaterialData("AvatarMask");
        MaterialData faceData = getPartOfMaterialData("AvatarFace");
        // Without a face record there is no slot to mask or restore, so the call does nothing.
        if (faceData == null)
        {
            return;
        }
        if (targetData == null)
        {
            // The first call seeds the mask entry with the given mask, so its recorded name is the
            // mask's name.
            addPartOfMaterials("AvatarMask", new Material[1] { mask });
            targetData = getPartOfMaterialData("AvatarMask");
        }
        // The face material is loaded again by its recorded name, so restoring puts back the
        // material that name resolves to.
        Material faceMaterial = ResourceManager.Instance.GetMaterial(faceData.materialName, true);
        SkinnedMeshRenderer[] objectMeshRender = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer render in objectMeshRender)
        {
            bool doChange = false;
            // Every skinned renderer under this object is checked, not only the first; materials
            // returns a copy, so changes are written back below.
            Material[] materials = render.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                Material material = materials[i];
                if (null == material)
                {
                    continue;
                }
                if (offMask)
                {
                    // Restoring only happens when the slot holds the recorded mask and that
                    // recorded name equals the given mask's name, so a different mask leaves the
                    // slot alone; the record then names the face material.
                    if ( targetData!=null && null != faceMaterial &&material.name.Contains(targetData.materialName) && !string.IsNullOrEmpty(targetData.materialName) && null != mask && targetData.materialName == mask.name)
                    {
                        materials[i] = faceMaterial;
                        targetData.materialName = faceMaterial.name;
                        doChange = true;
                    }
                }
                else
                {
                    // A slot is masked when its name contains the recorded mask name or, failing
                    // that, the face material's name, so masking works both on a fresh face and
                    // after an earlier restore.
                    if (targetData != null && material.name.Contains(targetData.materialName) && !string.IsNullOrEmpty(targetData.materialName))
                    {
                        materials[i] = mask;
                        targetData.materialName = mask.name;
                        doChange = true;
                    }
                    else if (faceData != null && material.name.Contains(faceData.materialName))
                    {
                        materials[i] = mask;
                        targetData.materialName = mask.name;
                        doChange = true;
                    }
                }
            }
            // The array is only assigned back when a slot changed, so renderers without face or
            // mask slots are left untouched.
            if (doChange)
            {
                render.materials = materials;
            }
        }

    }


}
