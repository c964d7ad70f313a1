/*
 * Spawns balloon prefabs under this object every spawnDelay seconds, at a random x across
 * Vfx.RDWidth and at height spawnY. It raises them at riseSpeed and destroys each one once it
 * passes RDHeight - spawnY. SetStutterPoint records the spawn timer and the balloon positions;
 * Stutter restores them and freezes updates until Resume.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SparklineBalloons : MonoBehaviour
{
	public GameObject balloonPrefab;
	public float spawnDelay = 1f;
	public float riseSpeed = 40f;
	public float spawnY = -20f;
	private readonly List<Transform> balloons = new List<Transform>();
	private float timer;
	private bool frozen;
	private int sortingLayer;
	private int sortingOrder;
	private float stutterTimer;
	private Vector3[] stutterPositions = new Vector3[0];

	public void PopBalloons(float percentage)
	{
		// percentage runs from 0 to 100, and the oldest balloons pop first: 10 balloons at 25
		// gives RoundToInt(2.5), which is 2.
		int count = Mathf.RoundToInt(balloons.Count * percentage / 100f);
		// Iterates over a copied list because the loop removes items from balloons.
		foreach (Transform balloon in balloons.Take(count).ToList())
		{
			balloons.Remove(balloon);
			Destroy(balloon.gameObject);
		}
	}

	public void SetSpawnDelay(float delay)
	{
		spawnDelay = delay;
	}

	public void SetSortingOrder(int layer, int order)
	{
		sortingLayer = layer;
		sortingOrder = order;
		foreach (Transform balloon in balloons)
		{
			Sort(balloon);
		}
	}

	public void Clear()
	{
		foreach (Transform balloon in balloons)
		{
			Destroy(balloon.gameObject);
		}
		balloons.Clear();
		timer = 0f;
	}

	public void SetStutterPoint()
	{
		stutterTimer = timer;
		stutterPositions = balloons.Select(b => b.localPosition).ToArray();
	}

	public void Stutter()
	{
		frozen = true;
		timer = stutterTimer;
		// Pairs balloons and saved positions by index, stopping at the shorter of the two.
		for (int i = 0; i < balloons.Count && i < stutterPositions.Length; i++)
		{
			balloons[i].localPosition = stutterPositions[i];
		}
	}

	public void Resume()
	{
		frozen = false;
	}

	private void Sort(Transform balloon)
	{
		Renderer renderer = balloon.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.sortingLayerName = ((RDSortingLayer)sortingLayer).ToString();
			renderer.sortingOrder = sortingOrder;
		}
	}

	private void Update()
	{
		if (frozen)
		{
			return;
		}
		timer += Time.deltaTime;
		// Catches up after long frames: spawnDelay 0.5 and a 1.2 second frame spawn two balloons
		// and leave 0.2. spawnDelay must stay above 0 for this loop to end.
		while (timer >= spawnDelay)
		{
			timer -= spawnDelay;
			Transform balloon = Instantiate(balloonPrefab, transform).transform;
			balloon.localPosition = new Vector3(Random.Range(0f, RDBase.Vfx.RDWidth), spawnY);
			Sort(balloon);
			balloons.Add(balloon);
		}
		foreach (Transform balloon in balloons.ToList())
		{
			balloon.localPosition += Vector3.up * riseSpeed * Time.deltaTime;
			// With spawnY at -20, the cutoff is RDHeight + 20, the same margin as the spawn height
			// below zero.
			if (balloon.localPosition.y > RDBase.Vfx.RDHeight - spawnY)
			{
				balloons.Remove(balloon);
				Destroy(balloon.gameObject);
			}
		}
	}
}
