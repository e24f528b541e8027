/// <summary>
/// 所有 Stage 界面的基类
/// </summary>
public class BaseStagePanelCtrl : ProjBasePanelCtrl
{
    public override void Open(bool isFade = true)
    {
        // The name is read before base.Open. After the navigation panel is attached to this stage,
        // the name is saved as the last stage.
        string stageId = gameObject.name;
        base.Open(isFade);
        Singleton<PanelManager>.Instance.GetPanel<NavPanelCtrl>(UILayer.Message).Attach(this);
        ProgressData.SetLastStage(stageId);
    }

    public override void Close(bool isFade = true, bool isDestroy = false)
    {
        base.Close(isFade, isDestroy);
        // This runs after the base close, so configured child transforms and puzzle button states
        // return to the snapshot taken in Start.
        RestoreTransforms();
    }
}

public class Stage01Ctrl : BaseStagePanelCtrl
{
}

public class Stage11Ctrl : BaseStagePanelCtrl
{
}

public class Stage12Ctrl : BaseStagePanelCtrl
{
}

public class Stage13Ctrl : BaseStagePanelCtrl
{
}

public class Stage21Ctrl : BaseStagePanelCtrl
{
}

public class Stage22Ctrl : BaseStagePanelCtrl
{
}

public class Stage23Ctrl : BaseStagePanelCtrl
{
}

public class Stage31Ctrl : BaseStagePanelCtrl
{
}

public class Stage32Ctrl : BaseStagePanelCtrl
{
}

public class Stage33Ctrl : BaseStagePanelCtrl
{
}

public class Stage34Ctrl : BaseStagePanelCtrl
{
}
