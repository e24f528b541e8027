/// <summary>
/// Plain holder pairing a VfxKind with a duration and a prefab; it has no behaviour.
/// </summary>
public class VfxConfig {
	public VfxKind Kind;

	public float Duration;

	public UnityEngine.GameObject Prefab;
}
