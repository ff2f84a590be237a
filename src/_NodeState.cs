/*
 * State of a big-map node (Node.state).
 */
public enum _NodeState
{
    Default,
}
