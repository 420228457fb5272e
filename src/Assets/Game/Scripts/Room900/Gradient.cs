/*
 * Recolours a UI graphic's mesh with a vertical gradient: ModifyMesh finds the lowest and highest
 * vertex heights, then colours each vertex by blending from bottomColor toward topColor according
 * to its relative height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
        // The triangle stream is read only to find the vertical bounds. Colours are written back
        // to the indexed vertices in the loop below.
        helper.GetUIVertexStream(vertexList);

        float topY = vertexList[0].position.y;
        float bottomY = vertexList[0].position.y;

        for (int i = 1; i < vertexList.Count; i++)
        {
            float y = vertexList[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float height = topY - bottomY;

        UIVertex vert = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vert, i);
            // For example, with bottomY 0 and topY 100, a vertex at y 25 gets a colour 25% of the
            // way from bottomColor to topColor.
            vert.color = Color32.Lerp(bottomColor, topColor, (vert.position.y - bottomY) / height);
            helper.SetUIVertex(vert, i);
        }
    }
}
