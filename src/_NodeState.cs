/*
 * State of a big-map node (Node.state); nothing reads it, Default is its only value.
 */
public enum _NodeState
{
    Default,
}
