/// <summary>
/// Node with a mark flag, a 16-bit rank and Left and Right child links.
/// </summary>
internal sealed class TreeNode
{
	internal bool IsMarked;
	internal ushort Rank;
	internal TreeNode Left;
	internal TreeNode Right;

	public TreeNode()
	{
	}
}
