public class ScreenVignette {
	private static UnityEngine.Rendering.PostProcessing.Vignette vignette;

	private static int pulseCount;

	private static UnityEngine.Events.UnityAction pulseComplete;

	/// <summary>
	/// Mesh renderers are brightened through _ColorIntensity, or through _Color via EventUtil.ScaleMaterialColor.
	/// Sprites get their colour times 5 with alpha forced to 1. Reading .material gives each
	/// renderer its own material instance. The restore runs one frame later.
	/// </summary>
	public static void
	FlashRenderers(UnityEngine.Renderer[] renderers, float intensity, UnityEngine.Events.UnityAction onComplete = null) {
		for (int i = 0; i < renderers.Length; i++) {
			if (renderers[i] is UnityEngine.MeshRenderer || renderers[i] is UnityEngine.SkinnedMeshRenderer) {
				if (renderers[i].material.HasProperty("_ColorIntensity")) {
					renderers[i].material.SetFloat("_ColorIntensity", intensity);
				} else if (renderers[i].material.HasProperty("_Color")) {
					EventUtil.ScaleMaterialColor(renderers[i].material, intensity);
				}
			} else if (renderers[i] is UnityEngine.SpriteRenderer) {
				UnityEngine.Color color = renderers[i].material.color * 5.0f;
				color.a = 1.0f;
				renderers[i].material.color = color;
			}
		}

		Singleton<MonoLizer>.Instance.StartRoutine(RestoreRenderersRoutine(renderers, intensity, onComplete));
	}

	/// <summary>
	/// Undoes the flash after one frame. _ColorIntensity returns to 1, and _Color is scaled by
	/// 1/intensity (2 then 0.5). Sprites are set to white, not to their previous colour. A
	/// destroyed renderer ends the restore early, and onComplete is then not called.
	/// </summary>
	private static System.Collections.IEnumerator
	RestoreRenderersRoutine(UnityEngine.Renderer[] renderers, float intensity, UnityEngine.Events.UnityAction onComplete) {
		yield return null;

		for (int i = 0; i < renderers.Length; i++) {
			if (!renderers[i]) {
        yield break;
      }

			if (renderers[i] is UnityEngine.MeshRenderer || renderers[i] is UnityEngine.SkinnedMeshRenderer) {
				if (renderers[i].material.HasProperty("_ColorIntensity")) {
					renderers[i].material.SetFloat("_ColorIntensity", 1);
				} else if (renderers[i].material.HasProperty("_Color")) {
					EventUtil.ScaleMaterialColor(renderers[i].material, 1 / intensity);
				}
			} else {
				renderers[i].material.color = UnityEngine.Color.white;
			}
		}

		if (onComplete != null) {
			onComplete();
		}
	}

	private static void
	FindVignette() {
		UnityEngine.Rendering.PostProcessing.PostProcessVolume volume =
			UnityEngine.Camera.main.GetComponent<UnityEngine.Rendering.PostProcessing.
			PostProcessVolume>();

    if (volume) {
			volume.profile.TryGetSettings<UnityEngine.Rendering.PostProcessing.Vignette>(out
				UnityEngine.Rendering.PostProcessing.Vignette settings);

			vignette = settings;
    }
	}

	/// <summary>
	/// Intensity is (1 - strength) * 0.6, clamped to at least 0.35. Strength 0 gives 0.6; strength
	/// 0.5 gives 0.3, raised to 0.35. Only the first pulse starts a fade; later pulses raise
	/// pulseCount so the running fade restarts. Each pulse's onComplete runs once the fade reaches 0.
	/// </summary>
	public static void
	PulseVignette(float strength, UnityEngine.Events.UnityAction onComplete = null) {
    if (!vignette) {
      FindVignette();
    }

    float value = (1 - strength) * 0.6f;
    value = value < 0.35f ? 0.35f : value;
    vignette.intensity.value = value;

		pulseCount++;
		pulseComplete += onComplete;

		if (pulseCount > 1) {
			return;
		}

		Singleton<MonoLizer>.Instance.StartRoutine(FadeVignetteRoutine());
	}

	/// <summary>
	/// Holds for 0.5 s, then fades linearly to 0 over about 0.5 s: step is the start value divided
	/// by 0.5, per second. If another pulse arrived, it decrements the count and starts a fresh
	/// fade from the new value.
	/// </summary>
	internal static System.Collections.IEnumerator
	FadeVignetteRoutine() {
		yield return new UnityEngine.WaitForSeconds(0.5f);

		float step = vignette.intensity.value / 0.5f;

		while (vignette.intensity.value > 0) {
			if (pulseCount > 1) {
				pulseCount--;

				Singleton<MonoLizer>.Instance.StartRoutine(FadeVignetteRoutine());

				yield break;
			}

			yield return null;

			vignette.intensity.value -= step * UnityEngine.Time.deltaTime;
		}

		pulseCount = 0;

		vignette.intensity.value = 0;

		UnityEngine.Events.UnityAction complete = pulseComplete;
		pulseComplete = null;
		if (complete != null) {
			complete();
		}
	}
}
