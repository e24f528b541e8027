using System.Globalization;
using DG.Tweening;

using UnityEngine;

public class PanelTweenCtrl : Singleton<PanelTweenCtrl>
{
    /// <summary>
    /// 横移
    /// </summary>
    public void MoveBy(ProjBasePanelCtrl self, string fullNamePath)
    {
        MoveBy(self, "", null, 0, fullNamePath);
    }

    /// <summary>
    /// 横移
    /// </summary>
    public void MoveBy(ProjBasePanelCtrl self, string go, float[] pos, float time, string fullNamePath)
    {
        if (!string.IsNullOrEmpty(fullNamePath))
        {
            var arr = PuzzleUtil.CleanKey(fullNamePath).Split(';');
            go = arr[0].Trim();
            var arrPos = arr[1].Split(',');
            pos = new float[] {
                float.Parse(arrPos[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(arrPos[1].Trim(), CultureInfo.InvariantCulture),
            };
            time = float.Parse(arr[2].Trim(), CultureInfo.InvariantCulture);
        }
        if (pos.Length != 2)
        {
            return;
        }
        if (time == 0)
        {
            time = 1;
        }

        Transform tar = self.FindComponent<Transform>(go);
        Vector3 v = new Vector3(pos[0], pos[1], 0);
        Vector3 currPos = tar.position + v;

        tar.DOMove(currPos, time);
    }

    /// <summary>
    /// 旋转
    /// </summary>
    public void Rotate(ProjBasePanelCtrl self, string fullNamePath)
    {
        Rotate(self, "", null, 0, fullNamePath);
    }

    /// <summary>
    /// 旋转
    /// </summary>
    public void Rotate(ProjBasePanelCtrl self, string go, float[] rotatePos, float time, string fullNamePath)
    {
        if (!string.IsNullOrEmpty(fullNamePath))
        {
            var arr = PuzzleUtil.CleanKey(fullNamePath).Split(';');
            go = arr[0].Trim();
            var arrPos = arr[1].Split(',');
            rotatePos = new float[]
            {
                float.Parse(arrPos[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(arrPos[1].Trim(), CultureInfo.InvariantCulture),
                float.Parse(arrPos[2].Trim(), CultureInfo.InvariantCulture),
            };
            time = float.Parse(arr[2].Trim(), CultureInfo.InvariantCulture);
        }
        if (rotatePos.Length != 3)
        {
            return;
        }
        if (time == 0)
        {
            time = 1;
        }
        Transform tar = self.FindComponent<Transform>(go);
        Vector3 rotate = new Vector3(rotatePos[0], rotatePos[1], rotatePos[2]);
        Vector3 targetPos = tar.eulerAngles + rotate;

        tar.DORotate(targetPos, time);
    }

    /// <summary>
    /// 缩放
    /// </summary>
    public void Scale(ProjBasePanelCtrl self, string fullNamePath)
    {
        Scale(self, "", null, 0, fullNamePath);
    }

    /// <summary>
    /// 缩放
    /// </summary>
    public void Scale(ProjBasePanelCtrl self, string go, float[] scalePos, float time, string fullNamePath)
    {
        if (!string.IsNullOrEmpty(fullNamePath))
        {
            var arr = PuzzleUtil.CleanKey(fullNamePath).Split(';');
            go = arr[0].Trim();
            var arrPos = arr[1].Split(',');
            scalePos = new float[] {
                float.Parse(arrPos[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(arrPos[1].Trim(), CultureInfo.InvariantCulture),
            };
            time = float.Parse(arr[2].Trim(), CultureInfo.InvariantCulture);
        }
        if (scalePos.Length != 2)
        {
            return;
        }
        if (time == 0)
        {
            time = 1;
        }
        Transform tar = self.FindComponent<Transform>(go);
        Vector3 scale = new Vector3(scalePos[0], scalePos[1]);
        Vector3 targetPos = tar.localScale + scale;

        tar.DOScale(targetPos, time);
    }
}
