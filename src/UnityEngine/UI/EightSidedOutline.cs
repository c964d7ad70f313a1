using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Draws eight offset copies of the mesh in the effect color: four sides plus four diagonals,
    /// each diagonal offset by distance on both axes.
    /// </summary>
    [AddComponentMenu("UI/Effects/EightSidedOutline", 14)]
    public class EightSidedOutline : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField] private float m_EffectDistance = 1f;

        [SerializeField] private bool m_UseGraphicAlpha = true;

        // Max size of effectDistance in both x and y axes.
        // This has been selected quite arbitrarily. There doesn't seem to be a
        // distance for which Outline is generally regarding as useful. This
        // constraint is largely to prevent meshes being blown out of shape
        // if extreme numbers are provided.
        private const float kMaxEffectDistance = 600f;

        // How many copies of the quad should we render?
        const int copiesCount = 8;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        public float effectDistance
        {
            get
            {
                return m_EffectDistance;
            }

            set
            {
                // Clamped to plus or minus 600, so 1000 becomes 600 and -900 becomes -600.
                if (value > kMaxEffectDistance)
                    value = kMaxEffectDistance;

                if (value < -kMaxEffectDistance)
                    value = -kMaxEffectDistance;

                // Compared after clamping, so an assignment that lands on the stored value skips
                // the mesh rebuild.
                if (m_EffectDistance == value)
                    return;

                m_EffectDistance = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        protected EightSidedOutline()
        {}

        // helper method to avoid allocations
        // (only added this to keep below function clean)
        protected void ApplyEightSidedOutlineZeroAlloc(List<UIVertex> verts, Color32 color, int newVertices, float distance)
        {
            // ensure list capacity for fewer re-allocations
            int neededCapacity = verts.Count + newVertices;
            // Capacity becomes nine times the source count, exactly the final size: N originals
            // plus 8N added. So 6 vertices end as 54.
            if (verts.Capacity < neededCapacity)
                verts.Capacity = neededCapacity;

            // new position changes
            Vector3[] positions = new Vector3[]
            {
                new Vector2(1f * distance, 0f * distance),
                new Vector2(0f * distance, 1f * distance),
                new Vector2(-1f * distance, 0f * distance),
                new Vector2(0f * distance, -1f * distance),
                new Vector2(1f * distance, 1f * distance),
                new Vector2(1f * distance, -1f * distance),
                new Vector2(-1f * distance, 1f * distance),
                new Vector2(-1f * distance, -1f * distance)
            };

            // copies per position change
            int copySize = newVertices / 8;

            // Precompute some values
            Color32 color32 = color;
            byte graphicAlpha = (byte)(m_UseGraphicAlpha ? 0 : 255);

            // We know the position ranges of each copy,
            // so we can select the ranges and apply the color+position changes.
            for (int i = 0; i < newVertices; i++)
            {
                // position changes: c0, c0, c0, ..., c1, c1, c1, ..., c2, ...
                int posIndex = i / copySize;

                // Entries at i >= N are unmoved copies appended on earlier passes, so each block
                // of N starts from original vertices. Afterwards the first 8N entries are the
                // outlines and the last N are the untouched originals, drawn last.
                UIVertex vt = verts[i];

                // create new copy, copy vertex
                verts.Add(vt);

                // apply position change for new copy
                vt.position += positions[posIndex];

                // apply color and alpha changes
                Color32 vertColor = color32;
                byte newAlpha = System.Math.Max(vt.color.a, graphicAlpha);
                // Multiplication runs in int, so 255 * 255 cannot overflow before the division.
                // For example, effect alpha 128 over vertex alpha 255 stays 128.
                vertColor.a = (byte)((vertColor.a) * newAlpha / 255);
                vt.color = vertColor;

                verts[i] = vt;
            }
        }

        /// <summary>
        /// end is the number of vertices to add and must be eight times the current count.
        /// </summary>
        protected void ApplyEightSidedOutline(List<UIVertex> verts, Color32 color, int end, float distance)
        {
            ApplyEightSidedOutlineZeroAlloc(verts, color, end, distance);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // When inactive, the mesh stays as the graphic built it.
            if (!IsActive())
                return;

            var verts = ListPool<UIVertex>.Get();
            // The stream is a flat triangle list, so each block of N copies holds whole triangles.
            vh.GetUIVertexStream(verts);

            // This 8 must match the divisor and the eight offsets in the helper, or posIndex runs
            // past the offset array. An empty mesh passes 0, and the loop never runs.
            ApplyEightSidedOutline(verts, effectColor, verts.Count * 8, effectDistance);

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
            ListPool<UIVertex>.Release(verts);
        }
    }
}
