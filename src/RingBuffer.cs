using System.Collections.Generic;

/// <summary>
/// A ring of pooled objects: Add fills it once, then Get hands them out in turn and starts over
/// after the last one, so the oldest object is the one reused.
/// </summary>
public class RingBuffer<T>
{
	private List<T> mList = new List<T>();
	private int miIndex = 0;

	public void Add( T oObject )
	{
		mList.Add( oObject );
	}

	public T Get()
	{
		T oObject = mList[miIndex];
		miIndex = (miIndex + 1) % mList.Count;
		return oObject;
	}
}
