/// <summary>
/// Sets the CanvasScaler's match mode once in Awake from the screen's aspect ratio. The ratio is
/// the long side over the short side, so orientation does not matter. Below TargetRation the scaler
/// matches width (0), otherwise height (1). When TargetRation exceeds MiniRation, the component
/// disables itself and leaves the scaler alone.
/// </summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.UI.CanvasScaler))]
public class UIRatioAlignUtil : UnityEngine.MonoBehaviour {
	[UnityEngine.SerializeField] protected float MiniRation = 1.33333337306976318f;

	[UnityEngine.SerializeField] protected float TargetRation;

	protected UnityEngine.UI.CanvasScaler CanvasScaler {
		get {
			return canvasScaler;
		}

		set {
			canvasScaler = value;
		}
	}

	private void
	Awake() {
		if (TargetRation <= MiniRation) {
			CanvasScaler = GetComponent<UnityEngine.UI.CanvasScaler>();
			ApplyRatioAlignment();
		} else {
			enabled = false;
		}
	}

	protected void
	ApplyRatioAlignment() {
		hasChanged = true;
	  float width = UnityEngine.Screen.width;
	  float height = UnityEngine.Screen.height;
	  // For example, 1024×768 gives 1.333; with TargetRation 1.2 that is not below the target, so
	  // the scaler matches height.
	  float ratio = width > height ? width / height : height / width;

		CanvasScaler.matchWidthOrHeight = ratio < TargetRation ? 0 : 1;

		hasChanged = false;
	}

	private UnityEngine.UI.CanvasScaler canvasScaler;

	protected bool hasChanged;
}
