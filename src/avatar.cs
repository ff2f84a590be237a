/*
 * Builds one skinned character GameObject from separately loaded body, face, hair, part, fitting
 * and effect prefabs. The record-based overloads turn role, army and role image rows from
 * GameDataDB into resource names, or an AvatarInfo into part objects. The string overload loads
 * those prefabs through Resources in edit mode or ResourceManager at play time and fills in
 * defaults. The GameObject overload then merges every part's skinned mesh onto a copy of the body,
 * rebinds it to the body's "Bip" bones and destroys the inputs. The AvatarInfo added to the result
 * lets ChangeAvatarPart rebuild the avatar with one part swapped and carry over its transform,
 * layer and animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Avatar
{
    /// <summary>
    /// Part keys. They label material groups passed to AvatarInfo.addPartOfMaterials and are the
    /// case labels of ChangeAvatarPart's switch, which handles Body, Face, Hair, Parts1-3 and
    /// Fitting only.
    /// </summary>
    public const string Body = "AvatarBody";
    public const string Hair = "AvatarHair";
    public const string Face = "AvatarFace";
    public const string Parts1 = "AvatarParts1";
    public const string Parts2 = "AvatarParts2";
    public const string Parts3 = "AvatarParts3";
    public const string RParts1 = "RAvatarParts1";
    public const string RParts2 = "RAvatarParts2";
    public const string RParts3 = "RAvatarParts3";
    public const string Mask = "AvatarMask";
    public const string Fitting = "AvatarFitting";

    static Dictionary<string, int> pm = null;
    public Avatar()
    {
    }

    //유저의 아바타를 생성한다
    public static GameObject GenerateAvatar(int roleGUID)
    {
        // Looks up the role and builds it with the army ID stored on that role. A missing role
        // gives null.
        RoleDBF role = GameDataDB.RoleDB.GetData(roleGUID);
        if (null == role)
        {
            return null;
        }

        return GenerateAvatar(roleGUID, role.ArmyID);
    }

    //아바타 정보(AvatarInfo)를 통해 아바타를 생성한다.
    public static GameObject GenerateAvatar(AvatarInfo info)
    {
        // Passing false for isAvatar means a body whose name starts with "m" or "obj" takes the
        // unmerged short path in the GameObject overload. No effect name is involved here, because
        // the bless effect comes straight from info.
        GameObject obj = GenerateAvatar(info.Body, info.Face, info.Hair, info.Parts1, info.Parts2, info.Parts3,
                                info.RParts1, info.RParts2, info.RParts3
                                , info.Fitting, info.BlessEffect, false);
        // The rebuilt object carries a fresh AvatarInfo. The materials recorded on the old info
        // are reapplied to it, so a part swap keeps the current material choices for every part.
        AvatarInfo newInfo = obj.GetComponent<AvatarInfo>();

        newInfo.replaceMaterial(info.BodyMaterial, info.FaceMaterial, info.HairMaterial, info.Parts1Material, info.Parts2Material, info.Parts3Material, info.RParts1Material, info.RParts2Material, info.RParts3Material);
        return obj;
    }

    //DB에 저장된 데이터를 통해 아바타를 생성한다
    public static GameObject GenerateAvatar(int roleGUID, int armyGUID)
    {
        // Both the role and the army row must exist, otherwise null is returned before anything is
        // loaded.
        RoleDBF role = GameDataDB.RoleDB.GetData(roleGUID);
        if (null == role)
        {
            return null;
        }

        ArmyDBF army = GameDataDB.ArmyDB.GetData(armyGUID);
        if (null == army)
        {
            return null;
        }

        return GenerateAvatar(role, army);
    }

    public static GameObject GenerateAvatar(RoleDBF role, ArmyDBF army)
    {
        if (null == role || null == army)
        {
            return null;
        }

        // Role flag bits pick the bless effect name. The 0x8 check runs second and overwrites, so
        // for Flag = 0xA (both bits set) the effect is "n000". With neither bit set, the effect
        // name stays empty.
        string effect = string.Empty;
        if ((role.Flag & 0x2) != 0)
        {
            effect = "n001";
        }

        if ((role.Flag & 0x8) != 0)
        {
            effect = "n000";
        }
    
        // The army row supplies the body, Parts1-3, the fitting and isAvatar. The role image
        // supplies the face, the hair and the three RParts. A missing role image returns null
        // before any prefab is loaded.
        RoleImageDBF roleImage = GameDataDB.RoleImageDB.GetData(role.RoleImage);
        if (null == roleImage)
        {
            return null;
        }

        GameObject obj = GenerateAvatar(army.Body, roleImage.Face, roleImage.Hair, army.Parts1,
        army.Parts2, army.Parts3, roleImage.Parts1, roleImage.Parts2, roleImage.Parts3, army.Fitting, effect, army.isAvatar);
        if (null == obj)
        {
            return null;
        }

        // Material names are split between the two rows in the same way as the meshes above, so
        // each part's material comes from the row that chose its mesh.
        string bodyMaterial = army.BodyMaterial;
        string faceMaterial = roleImage.FaceMaterial;
        string hairMaterial = roleImage.HairMaterial;
        string parts1Material = army.Parts1Material;
        string parts2Material = army.Parts2Material;
        string parts3Material = army.Parts3Material;
        string rParts1Material = roleImage.Parts1Material;
        string rParts2Material = roleImage.Parts2Material;
        string rParts3Material = roleImage.Parts3Material;

        // Either flag bit forces the same face material. This overrides whatever the role image
        // specifies.
        if ((role.Flag & 0x2) != 0)
        {
            faceMaterial = "n000_f";
        }

        if ((role.Flag & 0x8) != 0)
        {
            faceMaterial = "n000_f";
        }

        // Materials are swapped only after the merge. replaceMaterial works on the AvatarInfo that
        // the GameObject overload attached to the result.
        AvatarInfo newInfo = obj.GetComponent<AvatarInfo>();
        newInfo.replaceMaterial(bodyMaterial, faceMaterial, hairMaterial, parts1Material, parts2Material, parts3Material, rParts1Material, rParts2Material, rParts3Material);
        return obj;
    }

    //지정된 부위에 대한 리소스 이름을 이용해서 새로운 아바타를 생성한다. (실제 게임용 아바타 생성 코드)
    public static GameObject GenerateAvatar(string body, string face, string hair, string parts1, string parts2, string parts3,
                                           string rparts1, string rparts2, string rparts3, string fitting, string effect, bool isAvatar)
    {
        GameObject bodyObj;
        GameObject faceObj;
        GameObject hairObj;
        GameObject parts1Obj;
        GameObject parts2Obj;
        GameObject parts3Obj;
        GameObject rparts1Obj;
        GameObject rparts2Obj;
        GameObject rparts3Obj;
        GameObject fittingObj;
        GameObject effectObj;

        // In edit mode each prefab is loaded from its own Resources folder and cloned. At play
        // time, parts come from ResourceManager.GetPlayer by bare name and the effect comes from
        // GetEffect. A missing resource leaves its variable null, which the fallbacks below
        // handle.
        if (false == Application.isPlaying)
        {
            bodyObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Body/" + body));
            parts1Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Parts/" + parts1));
            parts2Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Parts/" + parts2));
            parts3Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Parts/" + parts3));
            rparts1Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Parts/" + rparts1));
            rparts2Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Parts/" + rparts2));
            rparts3Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Parts/" + rparts3));
            faceObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Face/" + face));
            hairObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Hair/" + hair));
            fittingObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Fitting/" + fitting));
            effectObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Effect/" + effect));
        }
        else
        {
            bodyObj = ResourceManager.Instance.GetPlayer(body);
            parts1Obj = ResourceManager.Instance.GetPlayer(parts1);
            parts2Obj = ResourceManager.Instance.GetPlayer(parts2);
            parts3Obj = ResourceManager.Instance.GetPlayer(parts3);
            rparts1Obj = ResourceManager.Instance.GetPlayer(rparts1);
            rparts2Obj = ResourceManager.Instance.GetPlayer(rparts2);
            rparts3Obj = ResourceManager.Instance.GetPlayer(rparts3);
            faceObj = ResourceManager.Instance.GetPlayer(face);
            hairObj = ResourceManager.Instance.GetPlayer(hair);
            fittingObj = ResourceManager.Instance.GetPlayer(fitting);
            effectObj = ResourceManager.Instance.GetEffect(effect);
        }


        // The body always falls back to default_b, because the GameObject overload returns null
        // without a body. In edit mode the fallback is loaded from Art/Character/Body.
        if (null == bodyObj)
        {
            if (false == Application.isPlaying)
            {
                bodyObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Body/default_b"));
            }
            else
            {
                bodyObj = ResourceManager.Instance.GetPlayer("default_b");
            }
        }

        // Parts fall back to default_p only when a name was given but nothing loaded. An empty
        // name means the part is meant to be absent. For example, parts2 = "" leaves parts2Obj
        // null and adds no mesh. The edit-mode fallback is read from Art/Character/Back, not from
        // the Parts folder.
        if (null == parts1Obj && parts1.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                parts1Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Back/default_p"));
            }
            else
            {
                parts1Obj = ResourceManager.Instance.GetPlayer("default_p");
            }
        }


        if (null == parts2Obj && parts2.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                parts2Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Back/default_p"));
            }
            else
            {
                parts2Obj = ResourceManager.Instance.GetPlayer("default_p");
            }
        }

        if (null == parts3Obj && parts3.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                parts3Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Back/default_p"));
            }
            else
            {
                parts3Obj = ResourceManager.Instance.GetPlayer("default_p");
            }
        }

        if (null == rparts1Obj && rparts1.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                rparts1Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Back/default_p"));
            }
            else
            {
                rparts1Obj = ResourceManager.Instance.GetPlayer("default_p");
            }
        }

        if (null == rparts2Obj && rparts2.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                rparts2Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Back/default_p"));
            }
            else
            {
                rparts2Obj = ResourceManager.Instance.GetPlayer("default_p");
            }
        }

        if (null == rparts3Obj && rparts3.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                rparts3Obj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Back/default_p"));
            }
            else
            {
                rparts3Obj = ResourceManager.Instance.GetPlayer("default_p");
            }
        }

        // In play mode, face and fitting share the fallback name "default_f". In edit mode they
        // are read from the Face and Fitting folders respectively. The effect has no fallback, so
        // a missing effect is simply left out.
        if (null == faceObj && face.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                faceObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Face/default_f"));
            }
            else
            {
                faceObj = ResourceManager.Instance.GetPlayer("default_f");
            }
        }

        if (null == hairObj && hair.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                hairObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Hair/default_h"));
            }
            else
            {
                hairObj = ResourceManager.Instance.GetPlayer("default_h");
            }
        }

        if (null == fittingObj && fitting.Length != 0)
        {
            if (false == Application.isPlaying)
            {
                fittingObj = Utility.CloneObj(Resources.Load<GameObject>("Art/Character/Fitting/default_f"));
            }
            else
            {
                fittingObj = ResourceManager.Instance.GetPlayer("default_f");
            }
        }

        // The loaded prefab instances are handed over. The next overload destroys them during
        // cleanup, so they must not be reused after this call.
        return GenerateAvatar(bodyObj, faceObj, hairObj, parts1Obj, parts2Obj, parts3Obj, rparts1Obj, rparts2Obj, rparts3Obj, fittingObj, effectObj, isAvatar);
    }

    //게임에 사용되는 아바타의 섞는 기능은 이코드로 일원화 한다.
    public static GameObject GenerateAvatar(GameObject body, GameObject face, GameObject hair, GameObject parts1, GameObject parts2, GameObject parts3,
                                           GameObject rparts1, GameObject rparts2, GameObject rparts3, GameObject fitting, GameObject effect, bool isAvatar)
    {
        // Without a body, nothing is built or destroyed and null is returned.
        if (null == body)
        {
            return null;
        }

        GameObject tempBodyObj = null;
        GameObject tempHairObj = null;
        GameObject tempFaceObj = null;
        GameObject tempParts1Obj = null;
        GameObject tempParts2Obj = null;
        GameObject tempParts3Obj = null;
        GameObject tempRParts1Obj = null;
        GameObject tempRParts2Obj = null;
        GameObject tempRParts3Obj = null;
        GameObject tempFittingObj = null;
        GameObject tempEffectObj = null;
        GameObject tempBodyClone = null;
        AvatarInfo newInfo = null;

        if (null != body)
        {
            // The body is instantiated twice. tempBodyObj keeps the original skinned renderers as
            // merge sources and is destroyed later. tempBodyClone becomes the returned avatar.
            // Each copy takes its prefab's name in place of Instantiate's "(Clone)" suffix, and
            // hideFlags are cleared so the copies behave as ordinary scene objects.
            tempBodyObj = UnityEngine.Object.Instantiate(body) as GameObject;
            tempBodyObj.name = body.name;
            tempBodyObj.SetActive(true);
            tempBodyObj.hideFlags = HideFlags.None;

            tempBodyClone = UnityEngine.Object.Instantiate(tempBodyObj) as GameObject;
            tempBodyClone.name = tempBodyObj.name;
            newInfo = tempBodyClone.AddComponent<AvatarInfo>();
        }

        SkinnedMeshRenderer source = null;

        // The AvatarInfo records every input object, so ChangeAvatarPart can later rebuild the
        // avatar from this component.
        newInfo.SetBody(body);
        newInfo.SetHair(hair);
        newInfo.SetFace(face);
        newInfo.SetParts1(parts1);
        newInfo.SetParts2(parts2);
        newInfo.SetParts3(parts3);
        newInfo.SetRParts1(rparts1);
        newInfo.SetRParts2(rparts2);
        newInfo.SetRParts3(rparts3);
        newInfo.SetFitting(fitting);
        newInfo.SetBlessEffect(effect);

        // A non-avatar body whose prefab name starts with "m" or "obj" is not merged. The clone
        // keeps its own renderers, starts its animation and records the first renderer's materials
        // under Body. It then jumps to cleanup, so the other parts are never instantiated.
        if (false == isAvatar)
        {
            if (body.name.StartsWith("m") || body.name.StartsWith("obj"))
            {
                tempBodyClone.animation.Play();

                SkinnedMeshRenderer[] skinnedRenderers = tempBodyClone.GetComponentsInChildren<SkinnedMeshRenderer>();
                if (null != skinnedRenderers && skinnedRenderers.Length > 0)
                {
                    List<Material> bodyMaterials = new List<Material>();
                    // Renderer.materials hands out per-renderer material instances, which Unity
                    // warns against creating in edit mode. Edit mode therefore reads
                    // sharedMaterials instead. The same split is used for every material read in
                    // this method.
                    if (Application.isPlaying)
                    {
                        bodyMaterials.AddRange(skinnedRenderers[0].materials);
                    }
                    else
                    {
                        bodyMaterials.AddRange(skinnedRenderers[0].sharedMaterials);
                    }

                    newInfo.addPartOfMaterials(Body, bodyMaterials.ToArray());
                }
                else
                {
                    MeshRenderer[] meshRenderers = tempBodyClone.GetComponentsInChildren<MeshRenderer>();
                    if (null != meshRenderers && meshRenderers.Length > 0)
                    {
                        List<Material> bodyMaterials = new List<Material>();
                        if (Application.isPlaying)
                        {
                            bodyMaterials.AddRange(meshRenderers[0].materials);
                        }
                        else
                        {
                            bodyMaterials.AddRange(meshRenderers[0].sharedMaterials);
                        }

                        newInfo.addPartOfMaterials(Body, bodyMaterials.ToArray());
                    }
                }
                goto CleanUp;
            }
        }

        // Each supplied part is instantiated and activated. This matters because
        // GetComponentInChildren without includeInactive skips inactive objects, so an inactive
        // copy would contribute no mesh.
        if (null != hair)
        {
            tempHairObj = UnityEngine.Object.Instantiate(hair) as GameObject;
            tempHairObj.name = hair.name;
            tempHairObj.SetActive(true);
            tempHairObj.hideFlags = HideFlags.None;
        }

        if (null != face)
        {
            tempFaceObj = UnityEngine.Object.Instantiate(face) as GameObject;
            tempFaceObj.name = face.name;
            tempFaceObj.SetActive(true);
            tempFaceObj.hideFlags = HideFlags.None;
        }

        if (null != parts1)
        {
            tempParts1Obj = UnityEngine.Object.Instantiate(parts1) as GameObject;
            tempParts1Obj.name = parts1.name;
            tempParts1Obj.SetActive(true);
            tempParts1Obj.hideFlags = HideFlags.None;
        }

        if (null != parts2)
        {
            tempParts2Obj = UnityEngine.Object.Instantiate(parts2) as GameObject;
            tempParts2Obj.name = parts2.name;
            tempParts2Obj.SetActive(true);
            tempParts2Obj.hideFlags = HideFlags.None;
        }

        if (null != parts3)
        {
            tempParts3Obj = UnityEngine.Object.Instantiate(parts3) as GameObject;
            tempParts3Obj.name = parts3.name;
            tempParts3Obj.SetActive(true);
            tempParts3Obj.hideFlags = HideFlags.None;
        }

        if (null != rparts1)
        {
            tempRParts1Obj = UnityEngine.Object.Instantiate(rparts1) as GameObject;
            tempRParts1Obj.name = rparts1.name;
            tempRParts1Obj.SetActive(true);
            tempRParts1Obj.hideFlags = HideFlags.None;
        }

        if (null != rparts2)
        {
            tempRParts2Obj = UnityEngine.Object.Instantiate(rparts2) as GameObject;
            tempRParts2Obj.name = rparts2.name;
            tempRParts2Obj.SetActive(true);
            tempRParts2Obj.hideFlags = HideFlags.None;
        }

        if (null != rparts3)
        {
            tempRParts3Obj = UnityEngine.Object.Instantiate(rparts3) as GameObject;
            tempRParts3Obj.name = rparts3.name;
            tempRParts3Obj.SetActive(true);
            tempRParts3Obj.hideFlags = HideFlags.None;
        }

        if (null != fitting)
        {
            tempFittingObj = UnityEngine.Object.Instantiate(fitting) as GameObject;
            tempFittingObj.name = fitting.name;
            tempFittingObj.SetActive(true);
            tempFittingObj.hideFlags = HideFlags.None;
        }

        if (null != effect)
        {
            tempEffectObj = UnityEngine.Object.Instantiate(effect) as GameObject;
            tempEffectObj.name = effect.name;
            tempEffectObj.SetActive(true);
            tempEffectObj.hideFlags = HideFlags.None;
        }

        List<SkinnedMeshRenderer> renderList = new List<SkinnedMeshRenderer>();
        // Source renderers are read from the untouched body copy, including inactive ones (the
        // true argument). The clone's renderers are found separately so they can be removed.
        SkinnedMeshRenderer[] srcMesh = tempBodyObj.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        // Removing the clone's own renderer objects leaves only the merged renderer visible, while
        // the clone keeps its bone hierarchy for rebinding.
        SkinnedMeshRenderer[] bodyMesh = tempBodyClone.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (null != bodyMesh)
        {
            foreach (SkinnedMeshRenderer msh in bodyMesh)
            {
                if (null != msh)
                {
                    UnityEngine.Object.DestroyImmediate(msh.gameObject);
                }
            }
        }
        // Body renderers go first in renderList. Their submeshes and materials therefore lead the
        // merged mesh, followed by hair, face, Parts1-3 and RParts1-3 in that order.
        renderList.AddRange(srcMesh);

        List<Material> bodyMat = new List<Material>();
        foreach (SkinnedMeshRenderer mesh in srcMesh)
        {
            if (Application.isPlaying)
            {
                bodyMat.AddRange(mesh.materials);
            }
            else
            {
                bodyMat.AddRange(mesh.sharedMaterials);
            }
        }

        // Body materials are recorded only when the body had renderers. An empty array is never
        // stored.
        if (0 < bodyMat.Count)
        {
            newInfo.addPartOfMaterials(Body, bodyMat.ToArray());
        }

        // A body with no skinned renderers cannot carry merged parts. The clone is discarded, and
        // the method returns null after cleanup.
        if (renderList.Count <= 0)
        {
            UnityEngine.Object.DestroyImmediate(tempBodyClone);
            tempBodyClone = null;
            goto CleanUp;
        }

        // The bone set is every transform under the clone's direct children whose name contains
        // "Bip", those children included. Part bones are matched to this set by name only.
        Transform[] bones = null;
        List<GameObject> bip = new List<GameObject> ();
        foreach (Transform child in tempBodyClone.transform)
        {
            if (child.name.Contains("Bip"))
            {
                bip.Add (child.gameObject);
            }
        }

        List<Transform> transList = new List<Transform> ();
        foreach (GameObject obj in bip)
        {
            transList.AddRange(obj.GetComponentsInChildren<Transform>());
        }

        bones = transList.ToArray();

        // Each part adds only its first skinned renderer (GetComponentInChildren), whereas the
        // body adds all of its renderers. A part with no skinned renderer still gets instantiated
        // and destroyed but adds nothing to the mesh.
        if (null != tempHairObj)
        {
            SkinnedMeshRenderer hairMesh = tempHairObj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != hairMesh)
            {            
                renderList.Add(hairMesh);

                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(Hair, hairMesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(Hair, hairMesh.sharedMaterials);
                }
            }
        }

        if (null != tempFaceObj)
        {
            SkinnedMeshRenderer faceMesh = tempFaceObj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != faceMesh)
            {
                renderList.Add(faceMesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(Face, faceMesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(Face, faceMesh.sharedMaterials);
                }
            }
        }

        if (null != tempParts1Obj)
        {
            SkinnedMeshRenderer parts1Mesh = tempParts1Obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != parts1Mesh)
            {
                renderList.Add(parts1Mesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(Parts1, parts1Mesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(Parts1, parts1Mesh.sharedMaterials);
                }
            }
        }

        if (null != tempParts2Obj)
        {
            SkinnedMeshRenderer parts2Mesh = tempParts2Obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != parts2Mesh)
            {
                renderList.Add(parts2Mesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(Parts2, parts2Mesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(Parts2, parts2Mesh.sharedMaterials);
                }
            }
        }

        if (null != tempParts3Obj)
        {
            SkinnedMeshRenderer parts3Mesh = tempParts3Obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != parts3Mesh)
            {
                renderList.Add(parts3Mesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(Parts3, parts3Mesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(Parts3, parts3Mesh.sharedMaterials);
                }
            }
        }

        if (null != tempRParts1Obj)
        {
            SkinnedMeshRenderer rparts1Mesh = tempRParts1Obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != rparts1Mesh)
            {
                renderList.Add(rparts1Mesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(RParts1, rparts1Mesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(RParts1, rparts1Mesh.sharedMaterials);
                }
            }
        }

        if (null != tempRParts2Obj)
        {
            SkinnedMeshRenderer rparts2Mesh = tempRParts2Obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != rparts2Mesh)
            {
                renderList.Add(rparts2Mesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(RParts2, rparts2Mesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(RParts2, rparts2Mesh.sharedMaterials);
                }
            }
        }

        if (null != tempRParts3Obj)
        {
            SkinnedMeshRenderer rparts3Mesh = tempRParts3Obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (null != rparts3Mesh)
            {
                renderList.Add(rparts3Mesh);
                if (Application.isPlaying)
                {
                    newInfo.addPartOfMaterials(RParts3, rparts3Mesh.materials);
                }
                else
                {
                    newInfo.addPartOfMaterials(RParts3, rparts3Mesh.sharedMaterials);
                }
            }
        }

        // The merged mesh lives on a SkinnedMeshRenderer at the clone's root, which is added when
        // the body prefab has none there.
        source = tempBodyClone.GetComponent<SkinnedMeshRenderer>();
        if (null == source)
        {
            source = tempBodyClone.AddComponent<SkinnedMeshRenderer>();
        }

        List<CombineInstance> combineList = new List<CombineInstance>();
        List<Material> materialList = new List<Material>();
        List<Transform> bonesList = new List<Transform>();

        // Every submesh of every renderer becomes one CombineInstance, and that renderer's
        // materials are appended in the same pass. Material index i therefore lines up with
        // combined submesh i only when each renderer has as many materials as submeshes. For
        // example, a 2-submesh body plus a 1-submesh hair gives submeshes [b0, b1, h0] and
        // materials [bodyA, bodyB, hairA].
        foreach (SkinnedMeshRenderer tempMesh in renderList)
        {
            if (Application.isPlaying)
            {
                if (tempMesh == null)
                {
                    Debug.LogError(tempBodyClone.transform.name + " SkinnedMeshRenderer Error!!");
                }

                if (tempMesh.sharedMesh == null)
                {
                    Debug.LogError(tempBodyClone.transform.name + " SkinnedMeshRenderer.sharedMesh Error!!");
                    continue;
                }

                if (tempMesh.materials == null)
                {
                    Debug.LogError(tempBodyClone.transform.name + " SkinnedMeshRenderer.Materials Error!!");
                }
            }

            for (int sub = 0; sub < tempMesh.sharedMesh.subMeshCount; sub++)
            {
                var ci = new CombineInstance();
                ci.mesh = tempMesh.sharedMesh;
                ci.subMeshIndex = sub;
                combineList.Add(ci);
            }

            if (Application.isPlaying)
            {
                materialList.AddRange(tempMesh.materials);
            }
            else
            {
                materialList.AddRange(tempMesh.sharedMaterials);
            }

            // Each part bone is replaced by the first body bone with the same name, so all parts
            // drive one skeleton. A bone with no same-named match adds nothing to bonesList.
            foreach (var bone in tempMesh.bones)
            {
                if (bone == null)
                {
                    Debug.LogError(tempBodyClone.transform.name + " bone Error!!");
                    continue;
                }
                foreach (var bodyBone in bones)
                {
                    if (bodyBone == null)
                    {
                        Debug.LogError(tempBodyClone.transform.name + " bip Error!!");
                    }

                    if (bodyBone.name != bone.name)
                    {
                        continue;
                    }

                    bonesList.Add(bodyBone);
                    break;
                }
            }
        }

        // mergeSubMeshes false keeps one submesh per CombineInstance, so each keeps its own
        // material slot. useMatrices false keeps vertices in each source mesh's own space, with no
        // transform baked in.
        source.sharedMesh = new Mesh();
        source.sharedMesh.CombineMeshes(combineList.ToArray(), false, false);
        source.bones = bonesList.ToArray();
        source.materials = materialList.ToArray();

        // The fitting's children are listed before being reparented. Moving a child changes
        // childCount and the GetChild indices, so reparenting inside the index loop would skip
        // children. Each child lands at the clone root with zero local position and rotation.
        if (null != tempFittingObj)
        {            
            List<GameObject> childList = new List<GameObject> ();
            for (int i = 0; i < tempFittingObj.transform.childCount; i++)
            {
                Transform child = tempFittingObj.transform.GetChild(i);
                childList.Add(child.gameObject);
            }

            foreach (GameObject go in childList)
            {
                Transform child = go.transform;
                child.parent = tempBodyClone.transform;
                child.localPosition = Vector3.zero;
                child.localRotation = Quaternion.identity;
            }           
        }

        // The effect is first parented to the clone root. It is then moved under any transform
        // named "point003", and when several share that name the last one found wins. childs is
        // read before the reparent, so the effect's own transforms are not searched.
        if (null != tempEffectObj)
        {
            Transform child = tempEffectObj.transform;
            Transform[] childs = tempBodyClone.GetComponentsInChildren<Transform>();
            child.parent = tempBodyClone.transform;
            child.localRotation = Quaternion.identity;

            foreach (Transform temp in childs)
            {
                if (temp.name == "point003")
                {
                    child.parent = temp;
                }
            }            
        }

    // Cleanup also runs for the short path and for the empty-renderer path. The input prefabs are
    // destroyed with Destroy at play time and DestroyImmediate in edit mode, since Destroy may not
    // be used outside play mode.
    CleanUp:

        if(Application.isPlaying)
        {
            if (null != body)
            {
                UnityEngine.Object.Destroy (body);
            }

            if (null != hair)
            {
                UnityEngine.Object.Destroy (hair);
            }

            if (null != face)
            {
                UnityEngine.Object.Destroy (face);
            }

            if (null != parts1)
            {
                UnityEngine.Object.Destroy (parts1);
            }

            if (null != parts2)
            {
                UnityEngine.Object.Destroy (parts2);
            }

            if (null != parts3)
            {
                UnityEngine.Object.Destroy (parts3);
            }

            if (null != rparts1)
            {
                UnityEngine.Object.Destroy (rparts1);
            }

            if (null != rparts2)
            {
                UnityEngine.Object.Destroy (rparts2);
            }

            if (null != rparts3)
            {
                UnityEngine.Object.Destroy (rparts3);
            }

            if (null != fitting)
            {
                UnityEngine.Object.Destroy (fitting);
            }
            if (null != effect)
            {
                UnityEngine.Object.Destroy (effect);
            }
        }
        else
        {
            if (null != body)
            {
                UnityEngine.Object.DestroyImmediate(body);
            }
            if (null != hair)
            {
                UnityEngine.Object.DestroyImmediate(hair);
            }

            if (null != face)
            {
                UnityEngine.Object.DestroyImmediate(face);
            }

            if (null != parts1)
            {
                UnityEngine.Object.DestroyImmediate(parts1);
            }

            if (null != parts2)
            {
                UnityEngine.Object.DestroyImmediate(parts2);
            }

            if (null != parts3)
            {
                UnityEngine.Object.DestroyImmediate(parts3);
            }

            if (null != rparts1)
            {
                UnityEngine.Object.DestroyImmediate(rparts1);
            }

            if (null != rparts2)
            {
                UnityEngine.Object.DestroyImmediate(rparts2);
            }

            if (null != rparts3)
            {
                UnityEngine.Object.DestroyImmediate(rparts3);
            }

            if (null != fitting)
            {
                UnityEngine.Object.DestroyImmediate(fitting);
            }

            if (null != effect)
            {
                UnityEngine.Object.DestroyImmediate(effect);
            }
        }

        // Working copies are destroyed at once in both modes. The effect copy is left alone
        // because it now belongs to the returned avatar, and the body clone is either returned or
        // was already destroyed.
        if (null != tempBodyObj)
        {
            UnityEngine.Object.DestroyImmediate(tempBodyObj);
        }

        if (null != tempHairObj)
        {
            UnityEngine.Object.DestroyImmediate(tempHairObj);
        }

        if (null != tempFaceObj)
        {
            UnityEngine.Object.DestroyImmediate(tempFaceObj);
        }

        if (null != tempParts1Obj)
        {
            UnityEngine.Object.DestroyImmediate(tempParts1Obj);
        }

        if (null != tempParts2Obj)
        {
            UnityEngine.Object.DestroyImmediate(tempParts2Obj);
        }

        if (null != tempParts3Obj)
        {
            UnityEngine.Object.DestroyImmediate(tempParts3Obj);
        }

        if (null != tempRParts1Obj)
        {
            UnityEngine.Object.DestroyImmediate(tempRParts1Obj);
        }

        if (null != tempRParts2Obj)
        {
            UnityEngine.Object.DestroyImmediate(tempRParts2Obj);
        }

        if (null != tempRParts3Obj)
        {
            UnityEngine.Object.DestroyImmediate(tempRParts3Obj);
        }

        if (null != tempFittingObj)
        {
            UnityEngine.Object.DestroyImmediate(tempFittingObj);
        }

        // tempBodyClone is null only when the body had no skinned renderers.
        if (null == tempBodyClone)
        {
            return null;
        }

        // The clone's Animation component is used without a null check, so body prefabs are
        // expected to carry one.
        tempBodyClone.animation.playAutomatically = true;
        tempBodyClone.animation.Play();

        // source stays null on the short path, where no merged renderer was created.
        if (null != source)
        {
            source.receiveShadows = false;
        }

        return tempBodyClone;
    }

    /// <summary>
    /// Makes the rebuilt avatar take the old avatar's place. It copies the old avatar's layer,
    /// updateWhenOffscreen, parent and local transform, plus the enabled animation states with
    /// their playback time. Each enabled clip is cross-faded with zero fade time and then given the
    /// same time, so the pose continues without a jump. Both objects need a skinned renderer and an
    /// Animation component in their hierarchy.
    /// </summary>
    private static void SyncData(GameObject sourceObj, GameObject targetObj)
    {             //layer 설정이 틀린 문제 고치기
        LayerSwitch.changeLayer(targetObj, sourceObj.layer, true);
        SkinnedMeshRenderer sourceComponent = sourceObj.GetComponentInChildren<SkinnedMeshRenderer>();

        bool updateWhenOffscreen = sourceComponent.updateWhenOffscreen;
        SkinnedMeshRenderer[] targetComponents = targetObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach(SkinnedMeshRenderer component in targetComponents)
        {
            component.updateWhenOffscreen = updateWhenOffscreen;
        }

        targetObj.transform.parent = sourceObj.transform.parent;
        targetObj.transform.localPosition = sourceObj.transform.localPosition;
        targetObj.transform.localRotation = sourceObj.transform.localRotation;
        targetObj.transform.localScale = sourceObj.transform.localScale;

        Animation sourceAnimation = sourceObj.GetComponentInChildren<Animation>();

        Animation targetAnimation = targetObj.GetComponentInChildren<Animation>();
        if (sourceAnimation.isPlaying)
        {
            // The playing states are copied into a list, and that list is iterated for the
            // cross-fades.
            var animList = new List<AnimationState>();
            foreach (AnimationState state in sourceAnimation)
            {
                animList.Add(state);
            }

            foreach (AnimationState state in animList.ToArray())
            {
                if(true == state.enabled)
                {
                    targetAnimation.CrossFade(state.name, 0.0f);
                    targetAnimation[state.name].time = state.time;
                }
            }
        }
    }

    /// <summary>
    /// Swaps one part by rebuilding the whole avatar. The new part is loaded through
    /// ResourceManager and stored on the old AvatarInfo, and a new avatar is generated from that
    /// info and synced into the old one's place. Then the loaded part and the old avatar object are
    /// destroyed. A partName outside the switch leaves the info unchanged, but the avatar is still
    /// rebuilt and replaced. Nothing happens when the avatar has no AvatarInfo.
    /// </summary>
    public static void ChangeAvatarPart(string partName, GameObject avatar, string newPartName)
    {
        AvatarInfo tempInfo = avatar.GetComponentInChildren<AvatarInfo>();
        if (null != tempInfo)
        {
            GameObject obj = ResourceManager.Instance.GetPlayer(newPartName);
            switch (partName)
            {
                case Body:
                    tempInfo.SetBody(obj);
                    break;
                case Face:
                    tempInfo.SetFace(obj);
                    break;
                case Hair:
                    tempInfo.SetHair(obj);
                    break;
                case Parts1:
                    tempInfo.SetParts1(obj);
                    break;
                case Parts2:
                    tempInfo.SetParts2(obj);
                    break;
                case Parts3:
                    tempInfo.SetParts3(obj);
                    break;

                case Fitting:
                    tempInfo.SetFitting(obj);
                    break;
            }

            // The rebuild runs before the old object is destroyed, because SyncData still reads
            // its transform, layer and animation. GameObject.Destroy is deferred to the end of the
            // frame, so the old avatar stays visible until then.
            GameObject newAvatar = Avatar.GenerateAvatar(tempInfo);
            SyncData(tempInfo.gameObject, newAvatar);

            GameObject.Destroy(obj);
            GameObject.Destroy(tempInfo.gameObject);
        }
    }

    /// <summary>
    /// The Change* wrappers below all go through ChangeAvatarPart. The GameObject the caller passed
    /// in is destroyed, and a new object replaces it under the same parent.
    /// </summary>
    public static void ChangeHair(GameObject avatar, string hair)
    {
        ChangeAvatarPart(Hair, avatar, hair);
    }

    /// <summary>
    /// The mask only swaps a material on the existing avatar and never rebuilds it. The material is
    /// looked up before the checks. An empty mask name is ignored unless offMask is true, in which
    /// case SetMask is still called.
    /// </summary>
    public static void ChangeMask(GameObject avatar, string mask, bool offMask)
    {
        Material material = ResourceManager.Instance.GetMaterial(mask);
        AvatarInfo tempInfo = avatar.GetComponentInChildren<AvatarInfo>();
        if (null != tempInfo)
        {
            if (true == string.IsNullOrEmpty(mask) && false == offMask)
            {
                return;
            }
                    
            tempInfo.SetMask(material, offMask);
        }
    }

    public static void ChangeFace(GameObject avatar, string face)
    {
        ChangeAvatarPart(Face, avatar, face);
    }

    public static void ChangeParts1(GameObject avatar, string parts1)
    {
        ChangeAvatarPart(Parts1, avatar, parts1);
    }

    public static void ChangeParts2(GameObject avatar, string parts2)
    {
        ChangeAvatarPart(Parts2, avatar, parts2);
    }

    public static void ChangeParts3(GameObject avatar, string parts3)
    {
        ChangeAvatarPart(Parts3, avatar, parts3);
    }

    public static void ChangeFitting(GameObject avatar, string fitting)
    {
        ChangeAvatarPart(Fitting, avatar, fitting);
    }

    #region about SkinnedMeshRenderer

    /// <summary>
    /// Moves Source's children into Target, skipping any name that already exists as a direct child
    /// of Target. Moved children get zero local position and rotation, and their skinned renderers'
    /// root bones are pointed at same-named transforms under Target. Source is destroyed
    /// afterwards, deferred at play time and immediate in edit mode. Transform names under Target
    /// must be unique, since Dictionary.Add throws on a repeated name. A null Source returns an
    /// empty array.
    /// </summary>
    private static GameObject[] MoveChildGameObject(GameObject Source, GameObject Target)
    {
        List<GameObject> childList = new List<GameObject>();
        if (null != Source)
        {
            for (int i = 0; i < Source.transform.childCount; i++)
            {
                Transform child = Source.transform.GetChild(i);
                if (null != Target.transform.Find(child.name))
                {
                    continue;
                }

                childList.Add(child.gameObject);
            }

            foreach (GameObject go in childList)
            {
                Transform child = go.transform;
                child.parent = Target.transform;
                child.localPosition = Vector3.zero;
                child.localRotation = Quaternion.identity;
            }

            Transform[] childs = Target.GetComponentsInChildren<Transform>();
            Dictionary<string, Transform> dic = new Dictionary<string, Transform>();
            foreach (Transform child in childs)
            {
                dic.Add(child.name, child);
            }

            foreach (GameObject go in childList)
            {
                SkinnedMeshRenderer[] skinnedMesh = go.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer skin in skinnedMesh)
                {
                    if (dic.ContainsKey(skin.rootBone.name))
                    {
                        skin.rootBone = dic[skin.rootBone.name];
                        break;
                    }

                    for (int i = 0; i < skin.bones.Length; i++)
                    {
                        if (dic.ContainsKey(skin.bones[i].name))
                        {
                            skin.bones[i] = dic[skin.bones[i].name];
                        }
                    }
                }
            }

            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(Source);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(Source);
            }
        }

        return childList.ToArray();
    }

    /// <summary>
    /// Adds a component of original's runtime type, which may be a subclass of T, to destination.
    /// It then copies every public field through reflection. Properties and non-public fields are
    /// not copied, so a component whose state lives in properties keeps its defaults.
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);

        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    #endregion
}
