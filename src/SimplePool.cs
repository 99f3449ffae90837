/*
 * Lends items from the free queue first, else creates one while fewer than maxCount are out, else
 * takes back the oldest item still out. Reset must run before Get, since Get relies on the create
 * function; Reset also destroys every held item with the previous destroy callback.
 */
using System;
using System.Collections.Generic;

// Items handed out and never returned are reused oldest first once max is reached.
public class SimplePool<T> where T : class
{
	private Func<object, T> mCreate;
	private Action<T> mDestroy;
	private int mMaxCount;
	private Queue<T> mFreeList = new Queue<T>();
	private List<T> mUsedList = new List<T>();

	public void Reset(Func<object, T> create, Action<T> destroy, int maxCount)
	{
		if (mDestroy != null)
		{
			foreach (T item in mFreeList) mDestroy(item);
			foreach (T item in mUsedList) mDestroy(item);
		}
		mFreeList.Clear();
		mUsedList.Clear();
		mCreate = create;
		mDestroy = destroy;
		mMaxCount = maxCount;
	}

	public T Get()
	{
		T item;
		if (mFreeList.Count > 0)
		{
			item = mFreeList.Dequeue();
		}
		else if (mUsedList.Count < mMaxCount)
		{
			item = mCreate(null);
		}
		else
		{
			item = mUsedList[0];
			mUsedList.RemoveAt(0);
		}
		mUsedList.Add(item);
		return item;
	}

	public void Recycle(T item)
	{
		if (mUsedList.Remove(item))
		{
			mFreeList.Enqueue(item);
		}
	}
}
