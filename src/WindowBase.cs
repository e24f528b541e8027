/*
 * A plain object that wraps one panel GameObject: Open loads it into the Normal layer and hooks an
 * optional btnClose button to Close, which destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowBase {
    protected GameObject panelObject;

    protected void Open(string panelName) {
        panelObject = PanelManager.Instance.LoadPanelInLayer(panelName, UILayer.Normal);

        Button closeBtn = EventUtil.GetChildComponent<Button>(panelObject, "btnClose");
        if (closeBtn) {
            closeBtn.onClick.AddListener(OnCloseClicked);
        }
    }

    public virtual void Close() {
        PanelManager.Instance.DestroyPanel(panelObject);
    }

    protected virtual void OnCloseClicked() {
        Close();
    }
}
