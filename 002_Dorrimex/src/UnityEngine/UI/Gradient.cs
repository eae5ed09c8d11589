/*
 * Tints a UI graphic's mesh by multiplying its vertex colours by StartColor, EndColor or their
 * midpoint. ModifyMesh reads the triangle stream as groups of six vertices. It applies Type's
 * fixed colour pattern to each group by index and writes the stream back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
    {
        public GradientType Type = GradientType.Vertical;
        public Color32 StartColor = Color.white;
        public Color32 EndColor = Color.black;

        public override void ModifyMesh(VertexHelper helper)
        {
            // Inactive effects and empty meshes leave the mesh unchanged.
            if (!IsActive() || helper.currentVertCount == 0)
            {
                return;
            }
            List<UIVertex> vertices = new List<UIVertex>();
            helper.GetUIVertexStream(vertices);

            // Halfway blend: with the default white and black this is grey (0.5, 0.5, 0.5, 1).
            var midColor = Color.Lerp(StartColor, EndColor, 0.5f);

            switch (Type)
            {
                case GradientType.Vertical:
                    // Only whole groups of six are recoloured: with 14 vertices, the groups
                    // starting at 0 and 6 are changed and the last two vertices keep their colour.
                    for (int i = 0; i < vertices.Count && vertices.Count - i >= 6; i += 6)
                    {
                        ChangeColor(ref vertices, i, StartColor);
                        ChangeColor(ref vertices, i + 1, StartColor);
                        ChangeColor(ref vertices, i + 2, EndColor);
                        ChangeColor(ref vertices, i + 3, EndColor);
                        ChangeColor(ref vertices, i + 4, EndColor);
                        ChangeColor(ref vertices, i + 5, StartColor);
                    }
                    break;
                case GradientType.Horizontal:
                    for (int i = 0; i < vertices.Count && vertices.Count - i >= 6; i += 6)
                    {
                        ChangeColor(ref vertices, i, EndColor);
                        ChangeColor(ref vertices, i + 1, StartColor);
                        ChangeColor(ref vertices, i + 2, StartColor);
                        ChangeColor(ref vertices, i + 3, StartColor);
                        ChangeColor(ref vertices, i + 4, EndColor);
                        ChangeColor(ref vertices, i + 5, EndColor);
                    }
                    break;
                case GradientType.LeftBank:
                    for (int i = 0; i < vertices.Count && vertices.Count - i >= 6; i += 6)
                    {
                        ChangeColor(ref vertices, i, StartColor);
                        ChangeColor(ref vertices, i + 1, midColor);
                        ChangeColor(ref vertices, i + 2, EndColor);
                        ChangeColor(ref vertices, i + 3, EndColor);
                        ChangeColor(ref vertices, i + 4, midColor);
                        ChangeColor(ref vertices, i + 5, StartColor);
                    }
                    break;
                case GradientType.RightBank:
                    for (int i = 0; i < vertices.Count && vertices.Count - i >= 6; i += 6)
                    {
                        ChangeColor(ref vertices, i, midColor);
                        ChangeColor(ref vertices, i + 1, StartColor);
                        ChangeColor(ref vertices, i + 2, midColor);
                        ChangeColor(ref vertices, i + 3, midColor);
                        ChangeColor(ref vertices, i + 4, EndColor);
                        ChangeColor(ref vertices, i + 5, midColor);
                    }
                    break;
            }
            // The recoloured list replaces the original vertices and is re-added as a triangle
            // stream, so vertex count and order stay the same.
            helper.Clear();
            helper.AddUIVertexTriangleStream(vertices);
        }

        private static void ChangeColor(ref List<UIVertex> verList, int index, Color color)
        {
            // UIVertex is a struct, so the copy is changed and then written back into the list.
            var uiVertex = verList[index];
            // Multiplies rather than replaces, so the graphic's own colour stays as a tint: a red
            // vertex (1, 0, 0) times grey (0.5, 0.5, 0.5) becomes (0.5, 0, 0).
            uiVertex.color = uiVertex.color * color;
            verList[index] = uiVertex;
        }
    }
}
