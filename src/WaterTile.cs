/*
 * Each water tile finds the PlanarReflection and WaterBase on its parent, or on itself when it has
 * no parent, once in Start. On every render it then passes its transform and the current camera to
 * both components.
 */
using UnityEngine;

// This script lives on each tile of the water mesh, if a reflective material is used.
// It signals the block of water it belongs to that it is being rendered, and thus
// triggers a reflection pass.

[ExecuteInEditMode] // Make mirror live-update even when not in play mode
public class WaterTile : MonoBehaviour {
	public PlanarReflection reflection;
	public WaterBase waterBase;
	
	
	public void Start () {
		AcquireComponents();	
	}
	
	
	/// <summary>
	/// Components already assigned in the Inspector are kept; the lookup only fills empty fields.
	/// </summary>
	void AcquireComponents () {
		if (!reflection) {
			if (transform.parent) {
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else {
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		
		if (!waterBase) {
			if (transform.parent) {
				waterBase = transform.parent.GetComponent<WaterBase>();
			}
			else {
				waterBase = transform.GetComponent<WaterBase>();
			}	
		}
	}
	
	
	public void OnWillRenderObject () {
		if (reflection) {
			reflection.WaterTileBeingRendered( transform, Camera.current );
		}
		if (waterBase) {
			waterBase.WaterTileBeingRendered( transform, Camera.current );
		}
	}
}
