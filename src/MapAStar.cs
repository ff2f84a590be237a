/*
 * Finds a route between two zones with an A*-style search whose bookkeeping lives on the Node
 * objects themselves. Each step closes the current node, lets it score its neighbours, opens the
 * admissible ones and moves to the open node with the lowest F. The route is then read back
 * through parent links and reversed, and ResetGraph clears the touched nodes so the next search
 * starts clean.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAStar : MonoBehaviour
{

	public static List<Node> SearchWalkableNode(Node originNode, Node destNode, List<int> nowOpenNodes)
    {
        List<Node> cList = new List<Node>(); //closedList	
        List<Node> oList = new List<Node>(); //openList	
        Node nowNode = originNode;

        float lowestF = Mathf.Infinity;
        int lowestIndex = 0;
        int iCounter = 0;
        while (true)
        {
            if (nowNode == destNode)
            {
                break;
            }
            cList.Add(nowNode);
            nowNode.listState = _ListState.Close;
            nowNode.ProcessWalkableNeighbour(destNode);
            foreach (Node node in nowNode.neighbours)
            {
                // By operator precedence the destination is admitted whatever its state; other
                // neighbours must be unassigned, walkable and listed in nowOpenNodes.
                if (node.listState == _ListState.Unassigned && (node.walkable && nowOpenNodes.Contains(node.ZoneDBFGUID)) ||
                    node == destNode)
                {
                    node.listState = _ListState.Open;
                    oList.Add(node);
                }
            }
            nowNode = null;
            lowestF = Mathf.Infinity;
            lowestIndex = 0;
            // Strict comparison means ties go to the node opened earliest.
            for (iCounter = 0; iCounter < oList.Count; iCounter++)
            {
                if (oList[iCounter].scoreF < lowestF)
                {
                    lowestF = oList[iCounter].scoreF;
                    nowNode = oList[iCounter];
                    lowestIndex = iCounter;
                }
            }
            //The list is empty without finding a valid node, path not found	
            if (nowNode == null)
            {
                break;
            }
            //remove added node from openlist	
            oList.RemoveAt(lowestIndex);
        }

        //Get the path by going back through the chain of parents 遊戲靠著不斷的追蹤每個節點的父節點并返回父節點列表來做找路的工作。
        List<Node> wPath = new List<Node>();
        // If the open list ran out, nowNode is null here and an empty list is returned; otherwise
        // the chain runs from the destination back until a node has no parent.
        while (nowNode != null)
        {
            //因為路線會匯集在終點，所以可以從終點開始往前搜尋
            wPath.Add(nowNode);
            nowNode = nowNode.parent;
        }
        //在尋路產生的路徑是從終點開始的（逆向）因此你需要反顛倒陣列以便能夠依序正確地移動遊戲人物
        wPath = InvertNodeArray(wPath);
        ResetGraph(destNode, oList, cList);
        return wPath;
    }
    //Invert the node array to get the correct direction	
    private static List<Node> InvertNodeArray(List<Node> p)
    {
        List<Node> np = new List<Node>();
        for (int i = 0; i < p.Count; i++)
        {
            np.Add(p[p.Count - (i + 1)]);
        }
        return np;
    }

    /// <summary>
    /// Clears list state and parent on the destination and on every node in both lists, since these
    /// fields persist on the nodes between searches.
    /// </summary>
    private static void ResetGraph(Node hNode, List<Node> oList, List<Node> cList)
    {
        hNode.listState = _ListState.Unassigned;
        hNode.parent = null;
        foreach (Node cN in oList)
        {
            cN.listState = _ListState.Unassigned;
            cN.parent = null;
        }
        foreach (Node cN in cList)
        {
            cN.listState = _ListState.Unassigned;
            cN.parent = null;
        }
    }
}
