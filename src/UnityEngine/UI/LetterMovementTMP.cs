/*
 * Applies the controller's per-character offsets to a TextMeshPro mesh. Each UpdateGraphic
 * regenerates the mesh with ForceMeshUpdate, so offsets are added to fresh vertex positions rather
 * than piling up across frames. It shifts the four vertices of every visible character by its
 * offset, then pushes the vertices back with UpdateVertexData; empty text is skipped.
 */
using RDTools;
using UnityEngine;
using TMPro;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class LetterMovementTMP : MonoBehaviour
	{
		public LetterMovementController movementController;

		TMP_Text textComp;
		TMP_TextInfo textInfo;

		void Awake()
		{
			textComp = GetComponent<TMP_Text>();
			textInfo = textComp.textInfo;

			textComp.ForceMeshUpdate();
		}

		public void UpdateGraphic()
		{
			if (string.IsNullOrEmpty(textComp.text))
			{
				return;
			}

			textComp.ForceMeshUpdate();
			int charCount = textComp.textInfo.characterCount;
			TMP_CharacterInfo[] charInfo = textComp.textInfo.characterInfo;

			Dictionary<int, Vector3> charOffsets = movementController.charOffsets;

			for (int i = 0; i < charCount; i++)
			{
				var currentCharInfo = charInfo[i];

				// Invisible characters such as spaces have no quad of their own, so they are
				// skipped.
				if (currentCharInfo.isVisible == false)
				{
					continue;
				}

				int subMeshIndex = currentCharInfo.materialReferenceIndex;
				int vertexIndex = currentCharInfo.vertexIndex;
				Vector3[] vertices = textInfo.meshInfo[subMeshIndex].vertices;

				Vector3 offset;
				if (charOffsets.ContainsKey(i))
				{
					offset = charOffsets[i];
				}
				else
				{
					offset = Vector3.zero;
				}

				//shift vertices for this character by its offset
				if (vertexIndex + 3 < vertices.Length)
				{
					for (int k = 0; k < 4; k++)
					{
						vertices[vertexIndex + k] += offset;
					}
				}
			}

			textComp.UpdateVertexData(TMP_VertexDataUpdateFlags.Vertices);
		}
	}
}
