using System.Collections.Generic;

/// <summary>
/// A bag: each item is kept with the number of times it was inserted.
/// </summary>
public class MultiSet<T>
{
	private Dictionary<T, int> _counts = new Dictionary<T, int>();

	public void Insert(T item)
	{
		_counts[item] = GetAmountOf(item) + 1;
	}

	/// <summary>
	/// Does nothing when the item is not in the set.
	/// </summary>
	public void RemoveOneOf(T item)
	{
		int amount = GetAmountOf(item);
		if(amount > 1)
		{
			_counts[item] = amount - 1;
		}
		else
		{
			_counts.Remove(item);
		}
	}

	public void RemoveAllEntries()
	{
		_counts.Clear();
	}

	public bool Exists(T item)
	{
		return _counts.ContainsKey(item);
	}

	public int GetAmountOf(T item)
	{
		int amount;
		return _counts.TryGetValue(item, out amount) ? amount : 0;
	}

	public bool Empty()
	{
		return _counts.Count == 0;
	}
}
