// Stands in for the jigsaw kit's JigsawPuzzle base: cuts the picture into pieces, lets the pointer pick up, drag, turn (tap) and drop them, places pieces and reports the solve.
using System.Collections.Generic;
using UnityEngine;

public abstract class JigsawPuzzle : MonoBehaviour
{
	// Scene data: the picture, the grid, and the screen area loose pieces are kept in (empty = whole screen).
	// The board is this object's BoxCollider (added at 1024x768 if missing); pieces are cut to fill it.
	public Texture2D image;
	public int columns = 3, rows = 3;
	public Rect boxRect;
	public bool showImage = true;
	public bool freeze;

	const int PieceLayer = 8, PlacedLayer = 2;
	List<GameObject> pieces;
	readonly Dictionary<GameObject, Vector3> home = new Dictionary<GameObject, Vector3>();
	readonly HashSet<GameObject> placed = new HashSet<GameObject>();
	GameObject piecesContainer, puzzleContainer, held;
	Vector3 grabOffset, downAt;
	bool dragged, paused, solved;
	int moves;
	float time, snap;

	protected abstract void PuzzleStart();
	protected abstract void ActivatePiece(GameObject piece);
	protected abstract void DeactivatePiece(GameObject piece);
	protected abstract void RotatePiece(GameObject piece);
	protected abstract void PiecePlaced(GameObject piece);
	protected abstract void PuzzleSolved(int moves, float time);
	// Returning null leaves the scattering to the base.
	protected abstract GameObject ScatterPiece(GameObject piece);

	protected void Update()
	{
		if (pieces == null) Cut();
		if (solved || paused) return;
		time += Time.deltaTime;
		if (freeze) return;
		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			if (Physics.Raycast(new Vector3(p.x, p.y, piecesContainer.transform.position.z - 10), Vector3.forward, out hit, Mathf.Infinity, 1 << PieceLayer))
			{
				held = hit.collider.gameObject;
				grabOffset = held.transform.position - p;
				downAt = Input.mousePosition;
				dragged = false;
				ActivatePiece(held);
			}
		}
		if (held == null) return;
		if ((Input.mousePosition - downAt).magnitude > 10) dragged = true;
		if (dragged) held.transform.position = new Vector3(p.x + grabOffset.x, p.y + grabOffset.y, held.transform.position.z);
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) return;
		GameObject piece = held;
		held = null;
		moves++;
		// A tap (press and release without moving) turns the piece; either way it is dropped.
		if (!dragged) RotatePiece(piece);
		DeactivatePiece(piece);
	}

	// Places the piece when it lies upright within a third of a piece of its place; solves the puzzle on the last one.
	protected bool PieceInPlace(GameObject piece)
	{
		if (placed.Contains(piece)) return true;
		float angle = piece.transform.localRotation.eulerAngles.z;
		Vector3 pos = piece.transform.position, target = home[piece];
		if ((angle > 1 && angle < 359) || new Vector2(pos.x - target.x, pos.y - target.y).magnitude > snap) return false;
		piece.transform.position = new Vector3(target.x, target.y, pos.z);
		piece.transform.SetParent(puzzleContainer.transform);
		piece.layer = PlacedLayer;
		placed.Add(piece);
		PiecePlaced(piece);
		if (placed.Count == pieces.Count)
		{
			solved = true;
			PuzzleSolved(moves, time);
		}
		return true;
	}

	// A hint puts the first loose piece in its place.
	public void OnHint()
	{
		GameObject piece = pieces == null ? null : pieces.Find(g => !placed.Contains(g) && g != held);
		if (piece == null || solved) return;
		piece.transform.localRotation = Quaternion.identity;
		piece.transform.position = new Vector3(home[piece].x, home[piece].y, piece.transform.position.z);
		PieceInPlace(piece);
	}

	public void OnPause(object data) { paused = (bool)data; }

	// Replay: the pieces are cut and scattered again on the next frame.
	public void Restart()
	{
		if (pieces != null) foreach (var p in pieces) Destroy(p);
		pieces = null; held = null; placed.Clear(); home.Clear(); solved = false; moves = 0; time = 0;
	}

	// Pieces are children of two root objects, loose ones in "piecesContainer" and placed ones in "puzzleContainer",
	// in front of the board. A piece's local unit is the screen width, at half size while loose.
	void Cut()
	{
		BoxCollider board = GetComponent<BoxCollider>();
		if (board == null)
		{
			board = gameObject.AddComponent<BoxCollider>();
			board.size = new Vector3(1024, 768, 1);
		}
		Renderer boardRenderer = GetComponent<Renderer>();
		if (boardRenderer != null) boardRenderer.material.mainTexture = showImage ? image : null;
		if (boxRect.width <= 0) boxRect = new Rect(0, 0, Screen.width, Screen.height);
		Vector3 centre = transform.position + board.center;
		float w = board.size.x / columns, h = board.size.y / rows;
		snap = Mathf.Min(w, h) / 3;
		if (piecesContainer == null)
		{
			piecesContainer = new GameObject("piecesContainer");
			puzzleContainer = new GameObject("puzzleContainer");
			piecesContainer.transform.position = puzzleContainer.transform.position = new Vector3(0, 0, centre.z - 2);
		}
		pieces = new List<GameObject>();
		for (int r = 0; r < rows; r++)
			for (int c = 0; c < columns; c++)
			{
				var piece = new GameObject("piece_" + c + "_" + r);
				piece.layer = PieceLayer;
				piece.transform.SetParent(piecesContainer.transform);
				piece.transform.localScale = new Vector3(Screen.width / 2f, Screen.width / 2f, 1);
				piece.AddComponent<BoxCollider>().size = new Vector3(w / Screen.width, h / Screen.width, 0.1f);
				if (image != null) piece.AddComponent<Renderer>().material.mainTexture = Part(c, r);
				home[piece] = new Vector3(centre.x - board.size.x / 2 + (c + 0.5f) * w, centre.y + board.size.y / 2 - (r + 0.5f) * h, 0);
				pieces.Add(piece);
				if (ScatterPiece(piece) != null) continue;
				Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(boxRect.xMin, boxRect.xMax), Random.Range(boxRect.yMin, boxRect.yMax), 0));
				piece.transform.localPosition = new Vector3(p.x, p.y, 1);
			}
		PuzzleStart();
	}

	// The piece's share of the picture; row 0 is the top row.
	Texture2D Part(int c, int r)
	{
		int pw = image.width / columns, ph = image.height / rows;
		Color[] all = image.GetPixels(), part = new Color[pw * ph];
		for (int y = 0; y < ph; y++)
			for (int x = 0; x < pw; x++) part[y * pw + x] = all[((rows - 1 - r) * ph + y) * image.width + c * pw + x];
		var t = new Texture2D(pw, ph);
		t.SetPixels(part);
		t.Apply();
		return t;
	}
}
