// Stand-in for TMPro (TextMesh Pro): text components whose text info lays the visible characters out on a plain grid.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, All = 255 }

	public class TMP_FontAsset : ScriptableObject
	{
	}

	public struct TMP_CharacterInfo
	{
		public char character;
		public int vertexIndex, materialReferenceIndex;
		public bool isVisible;
	}

	public struct TMP_MeshInfo
	{
		public Vector3[] vertices;
	}

	public struct TMP_LinkInfo
	{
		public int linkTextfirstCharacterIndex, linkTextLength;
		internal string id;

		public string GetLinkID() => id;
	}

	public class TMP_TextInfo
	{
		public int characterCount, linkCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
		public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0] } };
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
	}

	public abstract class TMP_Text : Graphic
	{
		static readonly Regex tag = new Regex("<(/?)([a-zA-Z]+)(?:=\"?([^\">]*)\"?)?[^>]*>");

		public string text = "";
		public TMP_FontAsset font;
		public float fontSize = 36;
		public float lineSpacing;
		[NonSerialized] TMP_TextInfo info;

		public TMP_TextInfo textInfo => info ??= new TMP_TextInfo();

		public void ForceMeshUpdate()
		{
			var chars = new List<TMP_CharacterInfo>();
			var links = new List<TMP_LinkInfo>();
			string s = text ?? "";
			// Unlike TextMesh Pro, there are no font metrics, wrapping or alignment: each
			// character takes a cell fontSize/2 wide and fontSize*(1+lineSpacing/100) tall, e.g.
			// 18 by 36 at size 36 with lineSpacing 0.
			float w = fontSize * 0.5f, h = fontSize * (1 + lineSpacing / 100);
			int column = 0, line = 0, linkStart = -1, vertex = 0;
			string linkId = null;
			for (int i = 0; i < s.Length; i++)
			{
				Match m = s[i] == '<' ? tag.Match(s, i) : null;
				if (m != null && m.Success && m.Index == i)
				{
					if (m.Groups[2].Value.Equals("link", StringComparison.OrdinalIgnoreCase))
					{
						if (m.Groups[1].Value == "")
						{
							linkStart = chars.Count;
							linkId = m.Groups[3].Value;
						}
						else if (linkStart >= 0)
						{
							links.Add(new TMP_LinkInfo { linkTextfirstCharacterIndex = linkStart, linkTextLength = chars.Count - linkStart, id = linkId });
							linkStart = -1;
						}
					}
					i += m.Length - 1;
					continue;
				}
				var info = new TMP_CharacterInfo { character = s[i], isVisible = !char.IsWhiteSpace(s[i]), vertexIndex = vertex };
				chars.Add(info);
				if (info.isVisible)
				{
					vertex += 4;
				}
				if (s[i] == '\n')
				{
					column = 0;
					line++;
				}
				else
				{
					column++;
				}
			}
			var vertices = new Vector3[vertex];
			column = 0;
			line = 0;
			foreach (var c in chars)
			{
				if (c.isVisible)
				{
					float x = column * w, y = -(line + 1) * h;
					vertices[c.vertexIndex] = new Vector3(x, y, 0);
					vertices[c.vertexIndex + 1] = new Vector3(x, y + h, 0);
					vertices[c.vertexIndex + 2] = new Vector3(x + w, y + h, 0);
					vertices[c.vertexIndex + 3] = new Vector3(x + w, y, 0);
				}
				if (c.character == '\n')
				{
					column = 0;
					line++;
				}
				else
				{
					column++;
				}
			}
			textInfo.characterInfo = chars.ToArray();
			textInfo.characterCount = chars.Count;
			textInfo.linkInfo = links.ToArray();
			textInfo.linkCount = links.Count;
			textInfo.meshInfo[0].vertices = vertices;
		}

		/// <summary>
		/// Does nothing here; TextMesh Pro pushes changed vertex data to the mesh.
		/// </summary>
		public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
		{
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public static class TMP_TextUtilities
	{
		/// <summary>
		/// The camera is ignored: position is compared with the characters' world-space corners as
		/// given, where TextMesh Pro first maps a screen point through the camera.
		/// </summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			text.ForceMeshUpdate();
			TMP_TextInfo info = text.textInfo;
			Vector3[] v = info.meshInfo[0].vertices;
			for (int l = 0; l < info.linkCount; l++)
			{
				TMP_LinkInfo link = info.linkInfo[l];
				for (int c = link.linkTextfirstCharacterIndex; c < link.linkTextfirstCharacterIndex + link.linkTextLength; c++)
				{
					TMP_CharacterInfo ch = info.characterInfo[c];
					if (!ch.isVisible)
					{
						continue;
					}
					Vector3 a = text.transform.TransformPoint(v[ch.vertexIndex]), b = text.transform.TransformPoint(v[ch.vertexIndex + 2]);
					if (position.x >= Math.Min(a.x, b.x) && position.x <= Math.Max(a.x, b.x) && position.y >= Math.Min(a.y, b.y) && position.y <= Math.Max(a.y, b.y))
					{
						return l;
					}
				}
			}
			return -1;
		}
	}
}
