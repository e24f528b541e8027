/*
 * Tweens a named child of a panel by a relative amount using DOTween: MoveBy shifts its world
 * position, Rotate adds to its Euler angles and Scale adds to its local scale. Each has a short
 * overload taking only a param string, which supplies the target name, amounts and duration. The
 * long overload uses its explicit arguments when param is empty.
 */
using System.Globalization;
using DG.Tweening;

using UnityEngine;

public class PanelTweenCtrl : Singleton<PanelTweenCtrl>
{
    /// <summary>
    /// 横移
    /// </summary>
    public void MoveBy(ProjBasePanelCtrl self, string param)
    {
        // Passes no amounts, so this form needs a non-empty param to supply them.
        MoveBy(self, "", null, 0, param);
    }

    /// <summary>
    /// 横移
    /// </summary>
    public void MoveBy(ProjBasePanelCtrl self, string go, float[] pos, float time, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            // The format after CleanKey is "name;x,y;seconds"; numbers use the invariant culture,
            // so '.' is the decimal mark whatever the device locale.
            var arr = PuzzleUtil.CleanKey(param).Split(';');
            go = arr[0].Trim();
            var arrPos = arr[1].Split(',');
            pos = new float[] {
                float.Parse(arrPos[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(arrPos[1].Trim(), CultureInfo.InvariantCulture),
            };
            time = float.Parse(arr[2].Trim(), CultureInfo.InvariantCulture);
        }
        // Anything but exactly two amounts does nothing.
        if (pos.Length != 2)
        {
            return;
        }
        // A zero duration becomes one second.
        if (time == 0)
        {
            time = 1;
        }

        Transform tar = self.FindComponent<Transform>(go);
        Vector3 v = new Vector3(pos[0], pos[1], 0);
        // The target is relative; e.g. a child at (100,200,0) given "door;50,-20;0.5" moves to
        // (150,180,0) over half a second.
        Vector3 currPos = tar.position + v;

        tar.DOMove(currPos, time);
    }

    /// <summary>
    /// 旋转
    /// </summary>
    public void Rotate(ProjBasePanelCtrl self, string param)
    {
        // Passes no angles, so this form needs a non-empty param to supply them.
        Rotate(self, "", null, 0, param);
    }

    /// <summary>
    /// 旋转
    /// </summary>
    public void Rotate(ProjBasePanelCtrl self, string go, float[] rotatePos, float time, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            var arr = PuzzleUtil.CleanKey(param).Split(';');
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
        // The three values add to the current Euler angles; e.g. (0,0,30) added to (0,0,90) turns
        // z to 120 degrees.
        Vector3 targetAngles = tar.eulerAngles + rotate;

        tar.DORotate(targetAngles, time);
    }

    /// <summary>
    /// 缩放
    /// </summary>
    public void Scale(ProjBasePanelCtrl self, string param)
    {
        // Passes no amounts, so this form needs a non-empty param to supply them.
        Scale(self, "", null, 0, param);
    }

    /// <summary>
    /// 缩放
    /// </summary>
    public void Scale(ProjBasePanelCtrl self, string go, float[] scalePos, float time, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            var arr = PuzzleUtil.CleanKey(param).Split(';');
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
        // The two-argument Vector3 sets z to 0, so only x and y scale change; e.g. (1,1,1) plus
        // 0.5,0.5 tweens to (1.5,1.5,1).
        Vector3 scale = new Vector3(scalePos[0], scalePos[1]);
        Vector3 targetScale = tar.localScale + scale;

        tar.DOScale(targetScale, time);
    }
}
