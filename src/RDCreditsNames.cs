using UnityEngine;

/// <summary>
/// The credited names, one object each; one shows at a time.
/// </summary>
public class RDCreditsNames : MonoBehaviour
{
	public GameObject winston;
	public GameObject hafiz;
	public GameObject giacomo;
	public GameObject ashley;
	public GameObject alberto;

	public void ShowThis(GameObject name)
	{
		HideAll();
		name.SetActive(true);
	}

	public void HideAll()
	{
		foreach (GameObject credit in new[] { winston, hafiz, giacomo, ashley, alberto })
		{
			credit.SetActive(false);
		}
	}
}
