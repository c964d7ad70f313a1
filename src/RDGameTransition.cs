/*
 * Covers the camera with a grid of 16-unit transition pieces and animates them in square rings
 * that spread outward from the grid cell under a selected entity. Each ring is delayed by
 * layerTimeDelay. Start sizes and builds the grid, so spriteName and PlayTransition need Start to
 * have run. PlayTransition also stores in transitionDuration how long the whole ripple lasts.
 */
using UnityEngine;

public class RDGameTransition : RDBase
{
	private string _spriteName;
	public GameObject transitionPiecePrefab;
	public RDTransitionPiece[,] transitionPieceArray;
	public float layerTimeDelay;
	public float pieceTransitionDuration;
	public bool isReversed;

	private int yCorePos;
	private int xCorePos;

	private float width;
	private float height;

	[System.NonSerialized] public float transitionDuration;

	public string spriteName {
		get => _spriteName;
		set {
			_spriteName = value;
			// Pieces created later by CalculateTransitionPieces take _spriteName too.
			foreach (var piece in transitionPieceArray) {
				piece.SetSpriteSheet(_spriteName);
			}
		}
	}

	private void Start () {
		Camera activeCam = GetComponentInParent<Camera>();

		height = 2.0f * activeCam.orthographicSize;
		width = height * activeCam.aspect;

		// The extra cell covers the remainder. For example, width 200 gives 12 + 1 = 13 columns.
		int xCount = Mathf.FloorToInt(width / 16) + 1;
		int yCount = Mathf.FloorToInt(height / 16) + 1;

		transitionPieceArray = new RDTransitionPiece[xCount, yCount];
		// Shifts the grid left and down by half its size so it is centred on the parent.
		transform.position = new Vector3(
			-1 * (transitionPieceArray.GetLength(0) * 16f/2),
			-1 * (transitionPieceArray.GetLength(1) * 16f/2),
			transform.position.z
		);
		
		CalculateTransitionPieces();
	}

	public void CalculateTransitionPieces () {
		Vector3 localPosition = new Vector3(0, 0, transform.position.z);
		
		for (int x = 0; x < transitionPieceArray.GetLength(0); x++) {
			localPosition.x = x * 16;
			for (int y = 0; y < transitionPieceArray.GetLength(1); y++) {
				localPosition.y = y * 16;
				// Only empty cells are filled, so calling this again adds no duplicates.
				if (transitionPieceArray[x,y] == null) {
					GameObject obj = Instantiate(
						transitionPiecePrefab,
						transform.localPosition + localPosition,
						transform.rotation,
						transform
					);
					transitionPieceArray[x,y] = obj.GetComponent<RDTransitionPiece>();
					transitionPieceArray[x,y].SetSpriteSheet(_spriteName);
				}
			}
		}
	}

	public void PlayTransition (SelectableEntity selectable, bool isReverting = false) {
		if (selectable == null || selectable.gameObject == null) return;

		float time;
		
		bool expanding = false;
		
		Transform transformSelectable = selectable.gameObject.transform;
		float 					   X1 = transformSelectable.position.x;
		float 					   Y1 = transformSelectable.position.y;

		scnLevelSelect scn = scnCurrent as scnLevelSelect;
		float		   X2 = scn.mainCamera.transform.position.x;
		float 		   Y2 = scn.mainCamera.transform.position.y;

		// Maps the selectable into grid space with the camera at the grid's centre. For example,
		// width 352 and 32 units left of the camera gives 144, which is cell 9.
		float		   XFinal = width/2 - (X2-X1);
		float          YFinal = height/2 - (Y2-Y1);

		xCorePos = Mathf.RoundToInt(XFinal / 16);
		xCorePos = Mathf.Clamp(xCorePos, 0, transitionPieceArray.GetUpperBound(0));

		yCorePos = Mathf.RoundToInt(YFinal / 16);
		yCorePos = Mathf.Clamp(yCorePos, 0, transitionPieceArray.GetUpperBound(1));

		int middleToRight 	= transitionPieceArray.GetLength(0) - xCorePos;
		int middleToUp 		= transitionPieceArray.GetLength(1) - yCorePos;

		// The largest of the four distances to the grid edges is the number of ring steps the
		// ripple needs.
		if (yCorePos >= xCorePos && yCorePos >= middleToUp && yCorePos >= middleToRight) {
			transitionDuration = yCorePos  * layerTimeDelay;
		} else if (xCorePos >= yCorePos && xCorePos >= middleToUp && xCorePos >= middleToRight) {
			transitionDuration = xCorePos  * layerTimeDelay;
		} else if (middleToUp >= xCorePos && middleToUp >= yCorePos && middleToUp >= middleToRight) {
			transitionDuration = middleToUp  * layerTimeDelay;
		} else {
			transitionDuration = middleToRight  * layerTimeDelay;
		}

		// Reversed playback starts at the outermost ring and counts down, so the rings close in
		// toward the core.
		time = isReversed ? transitionDuration : 0;
		// For example, 10 rings, a delay of 0.05 and a piece duration of 0.3 give 0.75.
		transitionDuration = transitionDuration - layerTimeDelay + pieceTransitionDuration;

		transitionPieceArray[xCorePos, yCorePos].AnimateLineal(pieceTransitionDuration,time,isReverting);

		int top 	= yCorePos;
		int bottom 	= yCorePos;
		int left 	= xCorePos;
		int right 	= xCorePos;
		// Each pass grows the ring by one cell per side. The left and right columns take the
		// corners, and the top and bottom rows skip them. The loop stops once a ring has no cell
		// inside the grid.
		do {
			top--;
			bottom++;
			left--;
			right++;

			expanding = false;

			time = isReversed ? time - layerTimeDelay : time + layerTimeDelay;
	
			for (int y = top; y <= bottom; y++) {

				if (y >= 0 &&  y < transitionPieceArray.GetLength(1)) {
					if (left >= 0 &&  left < transitionPieceArray.GetLength(0)) {
						expanding = true;
						transitionPieceArray[left, y].AnimateLineal(pieceTransitionDuration,time,isReverting);
					}

					if (right >= 0 &&  right < transitionPieceArray.GetLength(0)) {
						expanding = true;
						transitionPieceArray[right, y].AnimateLineal(pieceTransitionDuration,time,isReverting);
					}
				}
			}
				

			for (int x = left+1; x <= right-1; x++) {
				if (x >= 0 && x < transitionPieceArray.GetLength(0)) {
					if (top >= 0 &&  top < transitionPieceArray.GetLength(1)) {
						expanding = true;
						transitionPieceArray[x, top].AnimateLineal(pieceTransitionDuration,time,isReverting);
					}

					if (bottom >= 0 &&  bottom < transitionPieceArray.GetLength(1)) {
						expanding = true;
						transitionPieceArray[x, bottom].AnimateLineal(pieceTransitionDuration,time,isReverting);
					}
				}
			}
		} while (expanding == true);
		transitionDuration += 0.5f;
	}
}
