public class VfxPool {
	private static UnityEngine.GameObject[] prefabs;

	private static System.Collections.Generic.Dictionary<VfxKind
, System.Collections.Generic.Queue<UnityEngine.GameObject>> pools =
		new System.Collections.Generic.
		Dictionary<VfxKind, System.Collections.Generic.Queue<UnityEngine.GameObject>>();

	/// <summary>
	/// Each prefab goes in the slot of the VfxKind whose name equals the prefab name. The array
	/// is sized by the loaded count, so every matched value must be below that count. Looping is
	/// switched off on all particle systems, inactive ones included, so playback ends and recycling
	/// can happen.
	/// </summary>
	public static void
	LoadPrefabs() {
		string path = "Prefabs/VFX/";
		UnityEngine.GameObject[] loaded = Singleton<AssetLoader>.Instance.LoadAll<UnityEngine.GameObject>(path);
		prefabs = new UnityEngine.GameObject[loaded.Length];

		for (int i = 0; i < loaded.Length; i++) {
			UnityEngine.GameObject prefab = loaded[i];
			UnityEngine.ParticleSystem[] systems = prefab.GetComponentsInChildren<UnityEngine.ParticleSystem>
				(true);

			foreach (UnityEngine.ParticleSystem system in systems) {
				UnityEngine.ParticleSystem.MainModule main = system.main;
				main.loop = false;
			}

			VfxKind kind;
			System.Enum.TryParse<VfxKind>(prefab.name, out kind);
			prefabs[(int)kind] = prefab;
		}
	}

	/// <summary>
	/// Queues are emptied on any scene unload, so objects destroyed with the scene are not handed
	/// out again. Pool keys remain.
	/// </summary>
	private static void
	OnSceneUnloaded(UnityEngine.SceneManagement.Scene scene) {
		foreach (System.Collections.Generic.Queue<UnityEngine.GameObject> pool in pools.Values) {
      pool.Clear();
    }
	}

	/// <summary>
	/// The first call loads prefabs and registers the unload hook. prefabs is non-null afterwards,
	/// so the hook is registered once. Pooled instances come back as they were left; callers
	/// position and play them.
	/// </summary>
	public static UnityEngine.GameObject
	Spawn(VfxKind kind) {
		if (prefabs == null) {
			LoadPrefabs();
      UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
		}

		UnityEngine.GameObject instance = null;

		System.Collections.Generic.Queue<UnityEngine.GameObject> pool;

		if (!pools.TryGetValue(kind, out pool)) {
			pool = new System.Collections.Generic.Queue<UnityEngine.GameObject>();
			pools[kind] = pool;
		}

		// A pooled instance destroyed since (with the scene, or with the parent of a destruction
		// effect) is dropped.
		while (pool.Count > 0 && !instance) {
			instance = pool.Dequeue();
		}
		if (!instance) {
			instance = UnityEngine.Object.Instantiate(prefabs[(int)kind]);
		}

		return instance;
	}

	/// <summary>
	/// The queue for kind is created only in Spawn, so recycling a kind never spawned throws
	/// KeyNotFoundException.
	/// </summary>
	public static void
	Recycle(VfxKind kind, UnityEngine.GameObject instance) {
    pools[kind].Enqueue(instance);
	}
}
