using UnityEngine;
using System.Collections.Generic;

public class ShuffleBag<T>
{
    private List<T> data = new List<T>();
	private int currentIndex = -1;
	
	// Constructor
	public ShuffleBag() {}

	// Add An Item To The ShuffleBag
	public void Add(T item)
	{
		data.Add(item);
	}

	// Add Multiple Items To The ShuffleBag
	public void Add(T item, int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			Add(item);
		}
	}
	
	// Remove An Item From The ShuffleBag
	public void Remove(T item)
	{
		int index = data.LastIndexOf(item);
		if(index >= 0)
		{
			data.RemoveAt(index);
			if(index <= currentIndex)
			{
				currentIndex--;
			}
		}
	}

	// Remove Multiple Items From The ShuffleBag
	public void Remove(T item, int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			Remove(item);
		}
	}

	// Get The Next Item In The ShuffleBag
	public T Next()
	{
		if (data.Count <= 0) return default(T);
		
		if(currentIndex < 0) currentIndex = data.Count-1;
		
		int index = Random.Range(0, currentIndex+1);
		T temp = data[index];
		data[index] = data[currentIndex];
		data[currentIndex] = temp;
		currentIndex--;
		
		return temp;
	}

	// Reset The ShuffleBag
	public void Reset()
	{
		currentIndex = data.Count-1;
	}

	// Clear The ShuffleBag
	public void Clear()
	{
		currentIndex = -1;
		data.Clear();
	}
}
