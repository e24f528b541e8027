/// <summary>
/// Returns Unity's scaled clock and frame delta, or the real-time ones when unscaled is true; the
/// unscaled values ignore Time.timeScale.
/// </summary>
public static class TimeUtil {
  public static float GetTime(bool unscaled = false) {
    return unscaled ? UnityEngine.Time.unscaledTime : UnityEngine.Time.time;
  }

  public static float GetDeltaTime(bool unscaled = false) {
    return unscaled ? UnityEngine.Time.unscaledDeltaTime : UnityEngine.Time.deltaTime;
  }
}
