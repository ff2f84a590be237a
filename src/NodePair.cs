/*
 * A serializable pair of node IDs recording a link from fromNode to toNode.
 */
using UnityEngine;

[System.Serializable]
public class NodePair
{
    public int fromNode;
    public int toNode;

    public NodePair(int from, int to)
    {
        fromNode = from;
        toNode = to;
    }
}
