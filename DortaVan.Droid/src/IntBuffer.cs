/*
 * Append-only int list that doubles its backing array when full; ToArray copies only the first
 * Count slots.
 */
using System;

internal class IntBuffer
{
	private int[] items;
	private int count;

	public int Count
	{
		get { return count; }
	}

	public int this[int index]
	{
		get { return items[index]; }
	}

	public IntBuffer()
	{
		items = new int[16];
	}

	public int Add(int value)
	{
		if (count == items.Length)
		{
			// From the initial 16 slots, capacity grows to 32, then 64, and so on.
			int[] grown = new int[count * 2];
			Array.Copy(items, 0, grown, 0, count);
			items = grown;
		}
		items[count] = value;
		int index = count;
		count = index + 1;
		return index;
	}

	public int[] ToArray()
	{
		int[] result = new int[count];
		Array.Copy(items, 0, result, 0, count);
		return result;
	}
}
