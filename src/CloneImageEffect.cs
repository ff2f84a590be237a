/*
 * Each time it is enabled, it sets depth texture mode on its camera. The first enable that finds
 * CameraControl.instance.ImageEffect copies that object's components, except Transform and Camera,
 * from a temporary clone onto this object.
 */
using UnityEngine;


/// <summary>
/// 镜头特写COVER拷贝的ImageEffect
/// </summary>
public class CloneImageEffect : MonoBehaviour
{
	bool created = false;
	void OnEnable()
	{
		if (camera)
		{
			camera.depthTextureMode = DepthTextureMode.Depth;
		}
		
		if (created)
			return;
		
		if (null != CameraControl.instance && null != CameraControl.instance.ImageEffect)
		{
			GameObject go = Instantiate(CameraControl.instance.ImageEffect) as GameObject;
			
			Component[] cs = go.GetComponentsInChildren<Component>();
			foreach (var c in cs)
			{
				if (typeof(Transform) != c.GetType() && typeof(Camera) != c.GetType())
				{
					Utility.CopyComponent(c, gameObject);
				}
			}
			
			Destroy(go);
			// This flag is set only after a copy, so enables that happen before the source exists
			// will try again.
			created = true;
		}
	}
}
