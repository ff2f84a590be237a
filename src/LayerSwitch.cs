/*
 * Sets the layer on this object and all its children, pushing only the object's own previous
 * layer; popLayer then gives every child that saved layer, and does nothing when the stack is
 * empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LayerSwitch : MonoBehaviour {
	private Stack<int> layerContainer = new Stack<int>();

	public void pushLayer(int layer) {
		layerContainer.Push(gameObject.layer);
		changeLayer(gameObject, layer, true);
	}

	public void popLayer() {
		if(0 < layerContainer.Count) {
			int layer = layerContainer.Pop();
			changeLayer(gameObject, layer, true);
		}
	}

	public static void changeLayer(GameObject target, int layer, bool includeChildren) {
		if(includeChildren) {
			Transform[] trans = target.GetComponentsInChildren<Transform>();
			foreach(Transform t in trans) {
				t.gameObject.layer = layer;
			}
		} else {
			target.layer = layer;
		}
	}
}
