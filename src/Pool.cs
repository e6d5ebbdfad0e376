/*
 * Generic object pool. Take returns a stored item, either the last one or a random one, and calls
 * the provider when the pool is empty. Release stores an item without checking for duplicates, so
 * releasing an item twice stores it twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool<T> {
	protected List<T> objects;
	protected System.Func<T> provider;

	public Pool(System.Func<T> provider, int prefill = 0) {
		// A provider is required because Take falls back to it whenever the pool is empty.
		if (provider == null) {
			throw new System.ArgumentNullException("Pool provider function");
		}

		objects = new List<T>();
		this.provider = provider;

		for (int i = 0; i < prefill; i++) {
			Release(provider.Invoke());
		}
	}

	public int count {
		get { 
			return objects.Count;
		}
	}

	public T Take(bool random = false) {
		T item;
		if(objects.Count > 0) {
			// By default the last entry is taken, which is a cheap removal from the end of the
			// list.
			int randomIndex = objects.Count - 1;
			if(random) {
				// The integer Range excludes its maximum, so the index is always valid.
				randomIndex = UnityEngine.Random.Range(0, objects.Count);
			}
			item = objects[randomIndex];
			objects.RemoveAt(randomIndex);
		}else{
			item = provider.Invoke();
		}

		return item;
	}

	public void Release(T item) {
		objects.Add(item);
	}

	public void Clear() {
		objects.Clear();
	}

	public bool Contains(T item) {
		return objects.Contains(item);
	}
}
