/// <summary>
/// Holds two TreeNode references, Head and Tail, both null until assigned.
/// </summary>
internal sealed class NodePair
{
	internal TreeNode Head;
	internal TreeNode Tail;

	public NodePair()
	{
	}
}
