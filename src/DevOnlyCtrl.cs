/*
 * Ending an edit in the input field passes its trimmed text to ItemUseManager.AddItemToPanel, and
 * btnGotoEnd sends the message panel's plot to "(Ending)".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DevOnlyCtrl : ProjBasePanelCtrl {
    
    InputField input;

    public override void Start()
    {
        input = FindComponent<InputField>("InputField");
        input.onEndEdit.AddListener(value =>
        {
            Singleton<ItemUseManager>.Instance.AddItemToPanel(value.Trim(), null);
        });

        FindComponent<Button>("btnGotoEnd").onClick.AddListener(() =>
        {
            Singleton<PanelManager>.Instance.GetPanel<MessagePanelCtrl>(UILayer.Message)
                .GotoPlot("(Ending)");
        });
        
        // The panel is hidden once both listeners are wired, so it starts closed.
        Open(false);
    }
}
