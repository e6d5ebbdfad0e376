/*
 * MonoBehaviour pool of instantiated prefab components. Awake builds a Pool that uses
 * NewGameObject as its provider, adds any prefabs loaded from the Resources path, and pre-creates
 * preCache instances under this object in a deactivated state. By default Take activates an
 * instance and Release deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabPool<T>:MonoBehaviour where T:Behaviour {
	public string path;
	public List<T> prefabs;
	public int preCache = 0;

	Pool<T> pool;

	public int count {
		get { 
			return pool.count;
		}
	}

	protected virtual T NewGameObject() {
		// Each new instance is a copy of a randomly chosen entry in prefabs.
		return Instantiate(prefabs[Random.Range(0, prefabs.Count)]);
	}

	protected virtual void Awake() {
		pool = new Pool<T>(NewGameObject);

		// path must not be null because Trim is called on it. A blank path skips loading.
		if (!path.Trim().Equals(string.Empty)) {
			Object[] ts = Resources.LoadAll<T>(path);

			foreach (T t in ts) {
				prefabs.Add(t);
			}
		}
		
		// The pool starts empty here, so this loop creates preCache instances.
		for (int i = pool.count; i < preCache; i++) {
			T go = NewGameObject();
			go.transform.SetParent(transform);
			Release(go);
		}
	}
	
	/// <summary>
	/// Unlike Pool, this takes a random stored instance by default.
	/// </summary>
	public virtual T Take(bool random = true, bool activate = true) {
		T go = pool.Take(random);
		
		if (activate) {
			go.gameObject.SetActive(true);
		}
		
		return go;
	}
	
	public virtual void Release(T go, bool deactivate = true) {
		if (deactivate) {
			go.gameObject.SetActive(false);
		}

		pool.Release(go);
	}

	public virtual void ReleaseAll () {
		// Only children of this transform are visited. Instances created on demand by Take are not
		// parented here.
		foreach (Transform child in transform) {
			var childGO = child.GetComponent<T>();
			if (!pool.Contains(childGO)) {
				Release(childGO);
			}
		}
	}
}
