/*
 * Per prefab, Spawn reuses the most recently returned inactive copy or instantiates one, then
 * activates it; Despawn deactivates a copy and puts it back on its prefab's free list. Each spawn
 * raises the copy's count, and a delayed Despawn acts only if the count still matches. The static
 * tables are wiped whenever the hidden runner object has to be made again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TanksMP
{
	/// <summary>
	/// Keeps despawned copies of prefabs for reuse. Spawn sends OnSpawn, Despawn sends OnDespawn.
	/// </summary>
	public static class PoolManager
	{
		class Item
		{
			public GameObject prefab;
			public int spawns;
		}

		class Runner : MonoBehaviour { }

		/// <summary>
		/// Keys are compared by reference rather than through UnityEngine.Object's overridden
		/// equality.
		/// </summary>
		private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
		private static Dictionary<GameObject, Item> items = new Dictionary<GameObject, Item>(ReferenceEqualityComparer.Instance);
		private static Runner runner;

		// A destroyed runner means every object went (the host reset the engine): forget them all.
		static Runner GetRunner()
		{
			if (runner == null)
			{
				pools.Clear();
				items.Clear();
				GameObject go = new GameObject("PoolManager");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			return runner;
		}

		public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			GetRunner();
			List<GameObject> free;
			if (!pools.TryGetValue(prefab, out free))
				pools[prefab] = free = new List<GameObject>();
			// Drops copies destroyed while pooled, so a dead object is never handed out.
			free.RemoveAll(g => g == null);

			GameObject go;
			if (free.Count > 0)
			{
				go = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
				go.transform.parent = null;
				go.transform.position = pos;
				go.transform.rotation = rot;
				items[go].spawns++;
			}
			else
			{
				go = Object.Instantiate(prefab, pos, rot);
				items[go] = new Item() { prefab = prefab, spawns = 1 };
			}
			go.SetActive(true);
			go.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
			return go;
		}

		public static void Despawn(GameObject go, float delay = 0f)
		{
			if (go == null)
				return;
			Item item;
			// An object Spawn never made gets an empty record: it is deactivated but, having no
			// prefab, never pooled.
			if (!items.TryGetValue(go, out item))
				items[go] = item = new Item();
			if (delay > 0f)
			{
				GetRunner().StartCoroutine(DespawnLater(go, item, item.spawns, delay));
				return;
			}
			// An already inactive copy is left alone, so a second Despawn cannot add it to its
			// pool twice.
			if (!go.activeSelf)
				return;
			go.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
			go.SetActive(false);
			if (item.prefab != null)
				pools[item.prefab].Add(go);
		}

		// Skipped when the object went back to the pool and was spawned again meanwhile.
		static IEnumerator DespawnLater(GameObject go, Item item, int spawns, float delay)
		{
			yield return new WaitForSeconds(delay);
			if (go != null && item.spawns == spawns)
				Despawn(go);
		}
	}
}
