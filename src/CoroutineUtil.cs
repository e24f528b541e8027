/// <summary>
/// Runs actions after a delay, repeatedly, or before a wait, using Unity coroutines. The public
/// starters run their routine on the given owner or, without one, on
/// Singleton&lt;MonoLizer&gt;.Instance. The IEnumerator methods are meant to be yielded from other
/// coroutines. Delays go through ConditionHoldRoutine, which counts scaled game time only while the
/// optional condition holds.
/// </summary>
public static class CoroutineUtil {
  public delegate bool BoolCondition<T>(T value);

	/// <summary>
	/// Runs action once after delay seconds. Without an owner the coroutine is hosted by
	/// Singleton&lt;MonoLizer&gt;.Instance, so it does not depend on any calling component.
	/// </summary>
	public static void
	InvokeAfterDelay(float delay, UnityEngine.Events.UnityAction action, ConditionCheck condition = null, UnityEngine.MonoBehaviour owner =
		null) {
		// Unity's bool test treats a destroyed owner as false, so the routine then falls back to
		// the singleton host.
		if (owner) {
      owner.StartCoroutine(WaitThenInvokeRoutine(delay, action, condition));
		} else {
      Singleton<MonoLizer>.Instance.StartRoutine(WaitThenInvokeRoutine(delay, action, condition));
		}
	}

	private static System.Collections.IEnumerator
	WaitThenInvokeRoutine(float delay, UnityEngine.Events.UnityAction action, ConditionCheck condition = null) {
		yield return ConditionHoldRoutine(delay, condition);

		action();
	}

	public static void
	InvokeRepeated(float interval, int repeats, UnityEngine.Events.UnityAction callback, UnityEngine.MonoBehaviour owner =
		null) {
		if (owner) {
      owner.StartCoroutine(RepeatInvokeRoutine(interval, repeats, callback));
		} else {
      Singleton<MonoLizer>.Instance.StartRoutine(RepeatInvokeRoutine(interval, repeats, callback));
		}
	}

	private static System.Collections.IEnumerator
	RepeatInvokeRoutine(float interval, int repeats, UnityEngine.Events.UnityAction callback) {
		UnityEngine.WaitForSeconds wait = new UnityEngine.WaitForSeconds(interval);
		int count = 0;
		bool done = false;

		while (!done) {
			yield return wait;

			callback();

			// The callback runs before the check. With repeats 3, the calls come at interval,
			// 2×interval and 3×interval. With repeats of 0 or less, the loop never stops.
			if (++count >= repeats && repeats > 0) {
				done = true;
			}
		}
	}

	public delegate bool ConditionCheck();

	public static System.Collections.IEnumerator
	InvokeThenWaitRoutine(float duration, UnityEngine.Events.UnityAction callback) {
    callback();

		yield return new UnityEngine.WaitForSeconds(duration);
	}

	public static System.Collections.IEnumerator
	ConditionHoldRoutine(float duration, ConditionCheck condition = null, UnityEngine.Events.UnityAction callback = null) {
		float elapsed = 0.0f;

		while (elapsed < duration) {
			if (condition != null) {
				// Frames spent waiting with the condition false add no time, so only frames that
				// begin with it true count.
				while (!condition()) {
					yield return null;
				}
			}

      float start = UnityEngine.Time.time;

      yield return null;

      elapsed += UnityEngine.Time.time - start;
		}

		// A duration of 0 or less skips the loop, so the condition is never checked and the
		// callback runs at once.
		callback?.Invoke();
	}
}
