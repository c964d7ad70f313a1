using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lights over a oneshot row's character: one dim light a subdivision of the coming oneshot, each lit as its
/// subdivision is reached.
/// </summary>
public class SubdivisionSpotlightController : MonoBehaviour
{
	private static readonly Color dim = new Color(0.3f, 0.3f, 0.3f);

	private readonly List<SpriteRenderer> lights = new List<SpriteRenderer>();

	private (int bar, float beat) current;

	public void Init(RowEntity rowEntity)
	{
		transform.SetParent(rowEntity.characterContainer, false);
		transform.localPosition = new Vector3(0f, 30f, 0f);
	}

	public void DoSubdiv(int bar, float beat, int subdivisions)
	{
		current = (bar, beat);
		while (lights.Count < subdivisions)
		{
			var light = new GameObject("Light" + lights.Count).AddComponent<SpriteRenderer>();
			light.transform.SetParent(transform, false);
			light.transform.localPosition = new Vector3(lights.Count * 8f, 0f, 0f);
			lights.Add(light);
		}
		for (int i = 0; i < lights.Count; i++)
		{
			lights[i].gameObject.SetActive(i < subdivisions);
			lights[i].color = dim;
		}
	}

	public void AdvanceSubdiv(int bar, float beat, int subdivIndex)
	{
		if (current == (bar, beat) && subdivIndex < lights.Count)
		{
			lights[subdivIndex].color = Color.white;
		}
	}
}
