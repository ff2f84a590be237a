/*
 * One entry of a SceneArray: the scene's root object, its cut-scene sequences and its skybox.
 */
using System;
using UnityEngine;
using WellFired;

[Serializable]
public class SceneData
{
    public GameObject scene;
    public USSequencer[] cutscene;
    public Material SkyboxMaterial;
}
