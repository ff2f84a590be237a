/*
 * Map zone that is both a clickable target and a vertex in the route search. Hover toggles a scale
 * tween and a click is forwarded to BigMapControl.instance. The search fields (list state, parent,
 * G, H, F) are written during MapAStar's search through ProcessWalkableNeighbour.
 */
using UnityEngine;
using System.Collections.Generic;


public class Node : MonoBehaviour {

	public int ZoneDBFGUID;
	[HideInInspector]
	public _NodeState state;
	[HideInInspector]
	public Transform thisT;
	[HideInInspector]
	public Vector3 pos;
	
	public List<Node> neighbours = new List<Node>();
	[HideInInspector]
	public bool walkable = true;
	[HideInInspector]
	public Node parent; //最佳路徑的父節點
	[HideInInspector]
	public _ListState listState;
	[HideInInspector]
	public float scoreG; //起點至我的成本
	[HideInInspector]
	public float scoreH; //我至終點的成本	
	[HideInInspector]
	public float scoreF; //合計部分
	[HideInInspector]
	public float tempScoreG;
	[HideInInspector]
	public bool openForPlacement;

	public TweenScale tweenScale;

	public virtual void Awake()
	{
		thisT = transform;
	}

	void OnMouseEnter()
	{
		if (tweenScale != null){
			tweenScale.enabled = true;
		}
	}

	/// <summary>
	/// Disabling the tween leaves the scale wherever it stopped, so it is set back to (0.5, 1,
	/// 0.5).
	/// </summary>
	void OnMouseExit()
	{
		if (tweenScale != null){
			tweenScale.enabled = false;
			tweenScale.transform.localScale = new Vector3(0.5f,1,0.5f);
		}
	}

	//按下事件 (呼叫MapAStar.cs座標移動)
	public void OnMouseDown() {
		BigMapControl.instance.OnTouchMouseDown(this);
	}

	void OnMouseOver()
	{
        
    }

	public static void OnRightClick()
    {
        
    }

    public void OnTouchMouseEnter()
    {
        
    }

    public void OnTouchMouseExit()
    {
        
    }

    public void OnTouchMouseDown()
    {
        
    }

	/// <summary>
	/// The argument is the destination. Unscored neighbours get G one more than here, H as
	/// straight-line distance to the destination, and this node as parent; an open neighbour is
	/// re-parented only when the route through here is cheaper. E.g. G 2 here and 3 units to the
	/// destination gives G 3, H 3, F 6.
	/// </summary>
	public void ProcessWalkableNeighbour(Node destNode)
	{
		for (int i = 0, il = neighbours.Count; i < il; i++)
		{
			if (neighbours[i].walkable || neighbours[i] == destNode)
			{
				if (neighbours[i].listState == _ListState.Unassigned)
				{
					neighbours[i].scoreG = scoreG + 1;
					neighbours[i].scoreH = Vector3.Distance(neighbours[i].thisT.position, destNode.thisT.position);
					neighbours[i].UpdateScoreF();
					neighbours[i].parent = this;
				}
				else if (neighbours[i].listState == _ListState.Open)
				{
					tempScoreG = scoreG + 1;
					if (neighbours[i].scoreG > tempScoreG)
					{
						neighbours[i].parent = this;
						neighbours[i].scoreG = tempScoreG;
						neighbours[i].UpdateScoreF();
					}
				}
			}
		}
	}

	/// <summary>
	/// Same scoring without the walkable filter, with H measured to the destination's pos field
	/// instead of its transform position.
	/// </summary>
	public void ProcessAllNeighbours(Node destNode)
	{
		Vector3 finalPos = destNode.pos;

		for (int i = 0, il = neighbours.Count; i < il; i++)
		{
			if (neighbours[i].listState == _ListState.Unassigned)
			{
				neighbours[i].scoreG = scoreG + 1;
				neighbours[i].scoreH = Vector3.Distance(neighbours[i].thisT.position, finalPos);
				neighbours[i].UpdateScoreF();
				neighbours[i].parent = this;
				
			}
			else if (neighbours[i].listState == _ListState.Open)
			{
				tempScoreG = scoreG + 1;
				if (neighbours[i].scoreG > tempScoreG)
				{
					neighbours[i].parent = this;
					neighbours[i].scoreG = tempScoreG;
					neighbours[i].UpdateScoreF();
				}
			}
		}
	}

	void UpdateScoreF()
	{
		scoreF = scoreG + scoreH;
	}
}
