/*
 * Play sets the clip, its speed and its loop flag, and Update advances a time counter each frame.
 * UpdateMesh turns that time into a frame index and selects the frame's cell of the sheet texture
 * through the material's offset and scale. It then rebuilds a quad the size of one cell around the
 * pivot.
 */
using System;
using UnityEngine;

namespace RDLevelEditor
{
	/// <summary>
	/// Plays a clip of a sprite sheet: steps its frames with the clock and shows the frame's cell of the sheet.
	/// </summary>
	public class CustomAnimation : MonoBehaviour
	{
		public class Clip
		{
			public string name;
			public int[] frames;
			public float fps;
			public bool loop;
		}

		public float pivotX = 0.5f;
		public float pivotY = 0.5f;
		public Clip currentClip;
		public CustomAnimationData data;

		[NonSerialized] public float speed = 1f;
		[NonSerialized] public bool loop;
		private float time;
		private int frame;

		/// <summary>
		/// True once time has run past the last frame of a non-looping clip; for example, 8 frames
		/// at 12 fps finish after about 0.67 s.
		/// </summary>
		public bool finished => currentClip != null && !loop && time * currentClip.fps >= currentClip.frames.Length;

		public void Play(Clip clip, bool restart, float speed, bool loop)
		{
			// Replaying the same clip without restart keeps its time, so it continues rather than
			// jumping back to the start.
			if (restart || clip != currentClip)
			{
				time = 0f;
			}
			currentClip = clip;
			this.speed = speed;
			// A clip flagged to loop always loops, whatever the caller passes.
			this.loop = loop || clip.loop;
			UpdateMesh();
		}

		private void Update()
		{
			if (currentClip == null)
			{
				return;
			}
			time += Time.deltaTime * speed;
			UpdateMesh();
		}

		public void UpdateMesh()
		{
			// Without a clip, a texture or a positive cell size nothing changes; this also keeps
			// the column and row divisions below from dividing by zero.
			if (currentClip == null || data.mainTexture == null || data.size.x <= 0 || data.size.y <= 0)
			{
				return;
			}
			int step = (int)(time * currentClip.fps);
			// Example: at 10 fps and time 0.75 s the step is 7. With 4 frames, a loop shows
			// frames[3] (7 % 4) and a one-shot holds the last entry, also frames[3].
			frame = currentClip.frames[loop ? step % currentClip.frames.Length : Mathf.Min(step, currentClip.frames.Length - 1)];
			int columns = Mathf.Max(1, data.mainTexture.width / data.size.x);
			int rows = Mathf.Max(1, data.mainTexture.height / data.size.y);
			Material material = GetComponent<Renderer>().material;
			material.mainTexture = data.mainTexture;
			material.mainTextureScale = new Vector2(1f / columns, 1f / rows);
			// Cells count from the top-left while texture v runs upward. With 4 columns and 2
			// rows, cell 5 is column 1, row 1, giving offset (0.25, 0).
			material.mainTextureOffset = new Vector2((float)(frame % columns) / columns, 1f - (float)(frame / columns + 1) / rows);
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			if (meshFilter != null)
			{
				// A frame-sized quad with the pivot at the object's place, so the sprite turns and scales about it.
				float left = -pivotX * data.size.x, bottom = -pivotY * data.size.y;
				meshFilter.mesh.vertices = new[] { new Vector3(left, bottom), new Vector3(left + data.size.x, bottom), new Vector3(left, bottom + data.size.y), new Vector3(left + data.size.x, bottom + data.size.y) };
				// Two triangles over the vertices bottom-left, bottom-right, top-left and
				// top-right.
				meshFilter.mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			}
		}
	}
}
