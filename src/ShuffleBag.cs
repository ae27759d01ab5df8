/*
 * Hands out its items in random order, each once per round; a new round starts when all are out.
 */
public class ShuffleBag<T>
{
	public ShuffleBag(T[] pItems)
	{
		this.m_Items = (T[])pItems.Clone();
	}

	public T Next()
	{
		if (this.m_Left == 0)
		{
			this.m_Left = this.m_Items.Length;
		}
		// Swaps a random item of those left to the end of the left part and takes it.
		int lIndex = UnityEngine.Random.Range(0, this.m_Left);
		this.m_Left--;
		T lItem = this.m_Items[lIndex];
		this.m_Items[lIndex] = this.m_Items[this.m_Left];
		this.m_Items[this.m_Left] = lItem;
		return lItem;
	}

	private T[] m_Items;

	private int m_Left;
}
