/*
 * A Graphic that clears its mesh, so it draws nothing while keeping a rect that UI raycasts can
 * hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyGraphic : Graphic
{
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        toFill.Clear();
    }
}
