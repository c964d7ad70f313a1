using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Adds an outline to a graphic component.
    /// <remarks>
    /// An outline requires the vertex position and vertex colors of the underlying <see cref="Graphic"/> as input. To work properly it needs to be added after any vertex changes components like <see cref="Shadow"/> or other outline components.
    /// </remarks>
    /// </summary>
    [AddComponentMenu("UI/Effects/FourSidedOutline", 14)]
    public class FourSidedOutline : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        /// <summary>
        /// The default (1, -1) only swaps which vertical copy moves up, so all four sides are still
        /// covered.
        /// </summary>
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField] private bool m_UseGraphicAlpha = true;

        // Max size of effectDistance in both x and y axes.
        // This has been selected quite arbitrarily. There doesn't seem to be a
        // distance for which Outline is generally regarding as useful. This
        // constraint is largely to prevent meshes being blown out of shape
        // if extreme numbers are provided.
        private const float kMaxEffectDistance = 600f;

        // How many copies of the quad should we render?
        const int copiesCount = 4;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        public Vector2 effectDistance
        {
            get
            {
                return m_EffectDistance;
            }

            set
            {
                // Each axis is clamped to plus or minus 600 on its own, so (700, -2) becomes (600,
                // -2).
                if (value.x > kMaxEffectDistance)
                    value.x = kMaxEffectDistance;

                if (value.x < -kMaxEffectDistance)
                    value.x = -kMaxEffectDistance;

                if (value.y > kMaxEffectDistance)
                    value.y = kMaxEffectDistance;

                if (value.y < -kMaxEffectDistance)
                    value.y = -kMaxEffectDistance;

                // Compared after clamping, so a value equal to the stored one skips the mesh
                // rebuild.
                if (m_EffectDistance == value)
                    return;

                m_EffectDistance = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        protected FourSidedOutline()
        {}

        // helper method to avoid allocations
        // (only added this to keep below function clean)
        protected void ApplyFourSidedOutlineZeroAlloc(List<UIVertex> verts, Color32 color, int newVertices, float x, float y)
        {
            // ensure list capacity for fewer re-allocations
            int neededCapacity = verts.Count + newVertices;
            // Capacity becomes five times the source count: N originals plus 4N outline copies, so
            // a 6-vertex quad ends as 30.
            if (verts.Capacity < neededCapacity)
                verts.Capacity = neededCapacity;

            // new position changes
            Vector3[] positions = new Vector3[]
            {
                new Vector2(1f * x, 0f * x),
                new Vector2(0f * y, 1f * y),
                new Vector2(-1f * x, 0f * x),
                new Vector2(0f * y, -1f * y),
            };

            // copies per position change
            int copySize = newVertices / 4;

            // Precompute some values
            Color32 color32 = color;
            byte graphicAlpha = (byte)(m_UseGraphicAlpha ? 0 : 255);

            // We know the position ranges of each copy,
            // so we can select the ranges and apply the color+position changes.
            for (int i = 0; i < newVertices; i++)
            {
                // position changes: c0, c0, c0, ..., c1, c1, c1, ..., c2, ...
                int posIndex = i / copySize;

                // For i >= N this reads an unmoved copy appended on an earlier pass. After the
                // loop the first 4N entries are the outlines, offset by x then y then -x then -y,
                // and the last N are the originals, drawn on top.
                UIVertex vt = verts[i];

                // create new copy, copy vertex
                verts.Add(vt);

                // apply position change for new copy
                vt.position += positions[posIndex];

                // apply color and alpha changes
                Color32 vertColor = color32;
                byte newAlpha = System.Math.Max(vt.color.a, graphicAlpha);
                // Int arithmetic, so 255 * 255 fits before dividing; effect alpha 128 over vertex
                // alpha 255 stays 128.
                vertColor.a = (byte)((vertColor.a) * newAlpha / 255);
                vt.color = vertColor;

                verts[i] = vt;
            }
        }

        /// <summary>
        /// end is the number of vertices to add, four per source vertex.
        /// </summary>
        protected void ApplyFourSidedOutline(List<UIVertex> verts, Color32 color, int end, float x, float y)
        {
            ApplyFourSidedOutlineZeroAlloc(verts, color, end, x, y);
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // When inactive, the graphic's own mesh is left unchanged.
            if (!IsActive())
                return;

            var verts = ListPool<UIVertex>.Get();
            vh.GetUIVertexStream(verts);

            // copiesCount must equal the divisor 4 and the four offsets in the helper, or posIndex
            // overruns the array. An empty mesh gives 0, and no division happens.
            ApplyFourSidedOutline(verts, effectColor, verts.Count * copiesCount, effectDistance.x, effectDistance.y);

            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
            ListPool<UIVertex>.Release(verts);
        }
    }
}
