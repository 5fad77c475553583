using System;
using System.Collections.Generic;

/// <summary>
/// Stack pool: Acquire pops a free item or creates a new one, and Release pushes. Releasing the
/// same item twice hands it out twice.
/// </summary>
public class ObjectCacheManager<T>
	where T : new() {
	
	int free;
	List<T> list = new List<T>();
	
	public T Acquire() {
		if (free <= 0) {
			return new T();
		}
		
		free -= 1;
		// The slot is not cleared, so the list keeps its reference until overwritten.
        return list[free];
	}
	
	public void Release(T item) {
		free += 1;
		
		// Released items reuse old slots first and grow the list only beyond them.
		if (free <= list.Count) {
			list[free - 1] = item;
		} else {
			list.Add(item);
		}
	}
	
	public int GetCapacity() {
		// This is the list's allocated Capacity, not the number of pooled items.
		return list.Capacity;
	}
	

	public int GetFreeObjects() {
		return free;
	}
}
