/*
 * Reparents each listed camera under a new movable object, so movement can be driven on that
 * parent while the camera sits at zero offset under it. Start does this once for every camera and
 * records the parents in AllCameraForMove. It also disables each camera, limits what it renders
 * and attaches CloneImageEffect, then may enable the first camera. getActiveCamera and
 * changeCameraLayer later act on the same AllCamera array.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleFieldInfo : MonoBehaviour {
	public Transform Attacker;			// 攻击者
	public Transform Destination;		// 目的地
	public Camera[] AllCamera;			// 所有相机

	// To handle camera move, somehow original camera is used in animator
	public Transform[]	AllCameraForMove;		// 实际创建出来用于移动的相位

	public CameraPathBezierAnimator[] CameraPaths; // 相机移动路径

	public Transform[] Targets;			// 所有的技能目标

	[HideInInspector]
	public GameObject ActorAttacker;		// 主角
	[HideInInspector]
	public GameObject[] ActorDefenser;		// 主角攻击目标
	[HideInInspector]
	public GameObject ActorDestination;	// 主角位移目的地

	[HideInInspector]
	public int ActID;				// 当前使用的动画序号

	public bool AutoEnableFirstCamera = true;


	void Start()
	{
		if (this.AllCamera != null)
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < AllCamera.Length; i++)
			{
				GameObject newparent = new GameObject(this.AllCamera[i].name + "_Move");

				Transform cameraMove = newparent.transform;
				// Position and rotation are world-space values, so the new parent copies the
				// camera's world pose whatever parent it gets.
				cameraMove.parent = this.AllCamera[i].transform.parent;
				cameraMove.position = this.AllCamera[i].transform.position;
				cameraMove.rotation = this.AllCamera[i].transform.rotation;

				list.Add(cameraMove);

				// 将镜头的坐标和动画设置成相对移动镜头的ID
				this.AllCamera[i].transform.parent = newparent.transform;
				// The parent already holds the camera's pose, so zero local offsets leave the
				// camera where it was.
				this.AllCamera[i].transform.localPosition = Vector3.zero;
				this.AllCamera[i].transform.localRotation = Quaternion.identity;
				this.AllCamera[i].enabled = false;
				// Only one bit is set, for the returned layer index; for example, layer 8 gives a
				// mask of 256.
				this.AllCamera[i].cullingMask = 0x1 << LayerManager.GetLayerSuperSkill();

				this.AllCamera[i].gameObject.AddComponent<CloneImageEffect>();
			}
			
			// Entry i is the move parent of AllCamera[i].
			AllCameraForMove = list.ToArray();

			if (this.AutoEnableFirstCamera && this.AllCamera.Length > 0)
			{
				this.AllCamera[0].enabled = true;
			}
		}		
	}
	
	/// <summary>
	/// Returns the first enabled camera in array order, or null when none is enabled.
	/// </summary>
	public Camera getActiveCamera()
	{
		foreach(Camera c in AllCamera)
		{
			if(c.enabled)
			{
				return c;
			}
		}
		return null;
	}
	
	public void changeCameraLayer(int value)
	{
		foreach(Camera c in AllCamera)
		{
			// This replaces the whole mask, including the single-layer mask set in Start.
			c.cullingMask = value;
		}
	}
}
