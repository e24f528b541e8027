/// <summary>
/// Spawns pooled particle effects from VfxPool, places and plays them, then waits on the MonoLizer
/// singleton until the particle systems stop. After that it calls onFinished and returns the object
/// to the pool. PlaceAndPlay, PlayParticles and StopParticles work on any GameObject and include
/// inactive children.
/// </summary>
public class VfxPlayer {
	public static void
	PlayEffect(VfxKind kind, UnityEngine.Vector3 position, UnityEngine.Transform parent = null, UnityEngine.Events.
		UnityAction onStart = null, UnityEngine.Events.UnityAction onFinished = null) {
		UnityEngine.GameObject effect = VfxPool.Spawn(kind);

		// Only the two destruction kinds are reparented, and a null parent detaches them. Other
		// kinds keep whatever parent the pooled instance already has.
		if (kind == VfxKind.Destruction_Enemy || kind == VfxKind.Destruction_Player) {
			effect.transform.parent = parent;
		}

		// Runs before the effect is positioned or played.
		onStart?.Invoke();

		PlaceAndPlay(effect, position);

		Singleton<MonoLizer>.Instance.StartRoutine(WaitAndRecycleRoutine(kind, effect, onFinished));
	}

	private static System.Collections.IEnumerator
	WaitAndRecycleRoutine(VfxKind kind, UnityEngine.GameObject root, UnityEngine.Events.UnityAction onFinished = null) {
		UnityEngine.ParticleSystem[] systems = root.GetComponentsInChildren<UnityEngine.ParticleSystem>
			(true);

		foreach (UnityEngine.ParticleSystem system in systems) {
			// Systems are waited on one after another. A system already stopped when reached is
			// skipped, and the wait ends once each one has been seen stopped or destroyed.
			if (!system || !system.isPlaying) {
        continue;
      }

			// The destroyed check ends the wait if the system is removed mid-play, instead of
			// touching a dead object.
			while (system && system.isPlaying) {
        yield return null;
      }
		}

		if (onFinished != null) {
			onFinished();
		}

		// The instance goes back to the pool still active and at its last position.
		VfxPool.Recycle(kind, root);
	}

	public static void
	PlaceAndPlay(UnityEngine.GameObject effect, UnityEngine.Vector3 position) {
		effect.transform.position = position;

		PlayParticles(effect);
	}

	public static void
	PlayParticles(UnityEngine.GameObject effect) {
    UnityEngine.ParticleSystem[] systems = effect.GetComponentsInChildren<UnityEngine.ParticleSystem>
      (true);

    foreach (UnityEngine.ParticleSystem system in systems) {
      system.Play();
    }
	}

	public static void
	StopParticles(UnityEngine.GameObject effect) {
    UnityEngine.ParticleSystem[] systems = effect.GetComponentsInChildren<UnityEngine.ParticleSystem>
      (true);

    foreach (UnityEngine.ParticleSystem system in systems) {
      system.Stop();
    }
	}
}
