/*
 * Adapts the JigsawPuzzle base component to this game. Start reads the chosen picture and
 * difficulty from PersistantInfo and hooks the hint and pause events. The base class then calls
 * the overrides as the player picks, drops, rotates and places pieces. A held piece is doubled in
 * scale and lifted to _zUp. A dropped piece is lowered to _zDown and checked with PieceInPlace; if
 * it does not fit, it is lifted again and pushed back inside boxRect on screen. _OriginalScale and
 * _OriginalZPos come from the first piece ever activated and are shared by all later pieces.
 * Solving stores the move count and time and raises PUZZLE_SOLVED.
 */
using UnityEngine;

public class DemoJigsawPuzzle : JigsawPuzzle {
	float
		_LightUp,
        _Color;

    Vector3 _OriginalScale;
    float _OriginalZPos;

    /// <summary>
    /// A piece that is held or loose sits at local z _zUp. _zDown is the depth at which a dropped
    /// piece is tested by PieceInPlace, and where it stays once it fits.
    /// </summary>
    float _zUp = 1.35f;
    float _zDown = 0.85f;

    AudioSource SoundSource1;
    AudioSource SoundSource2;

    GameObject _ScatterCanvas;

    public bool solved {
        get { 
            return _solved;
        }
        set {
            _solved = value;
        }
    }

    bool _solved;

    public int moves {
        get { 
            return _moves;
        }
    }

    int _moves;

    public float time {
        get { 
            return _time;
        }
    }

    float _time;

    void Start () {
        _ScatterCanvas = GameObject.Find("ScatterCanvas");

         // Each listener is paired with a RemoveListener call in OnDestroy, so a destroyed puzzle
         // stops getting these events.
         EventHandler.AddListener(EEventID.PUZZLE_HINT_REQUEST, OnHint);
         EventHandler.AddListener(EEventID.EVENT_GAME_PAUSE, OnPause);

        // The chosen puzzle's picture, from the folder PuzzleWinImageBlend loads it from; the grid grows with the
        // difficulty (3x3 Easy, 4x4 Medium, 5x5 Hard). The pieces are cut on the first Update.
        image = Resources.Load<Texture>("SpritesArt/Puzzle/puzzle pieces textures/" + PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture) as Texture2D;
        columns = rows = 3 + (int)PersistantInfo.g_ptrPuzzleData.Value;

        // On Hard, showImage is turned off and this object's material is tinted an opaque grey of
        // 146/255 on each RGB channel.
        if (PersistantInfo.g_ptrPuzzleData.Value == EPuzzleDifficuilty.Hard)
        {
            showImage = false;
            GetComponent<Renderer>().material.color = new Color(146f / 255f, 146f / 255f, 146f / 255f, 1);
        }
    }

    private void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.PUZZLE_HINT_REQUEST, OnHint);
        EventHandler.RemoveListener(EEventID.EVENT_GAME_PAUSE, OnPause);
    }

    void Update () {
        // The per-frame work is left to the base class, including the piece cutting on the first
        // frame that Start relies on.
        base.Update ();
	}

    protected override void PuzzleStart() {
        _solved = false;
    }

    /// <summary>
    /// Plays the pick sound, then records the original scale and z from the first piece activated;
    /// a zero value means not yet recorded. The scale is doubled only while the piece is still at
    /// that original size, so picking up a piece that is already enlarged does not grow it again.
    /// For example, scale 1 becomes 2, and a second pick leaves it at 2. The piece is then lifted
    /// to _zUp.
    /// </summary>
    protected override void ActivatePiece (GameObject piece) { //When player clicks and moves a piece
        SoundSource1 = SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle piece pick", .6f, false);

        if (_OriginalScale == Vector3.zero) {
            _OriginalScale = piece.transform.localScale;
        }

        if (_OriginalZPos == 0) {
            _OriginalZPos = piece.transform.position.z;
        }

        if (piece.transform.localScale == _OriginalScale) {
            piece.transform.localScale = piece.transform.localScale * 2f; //made bigger
        }

        if (piece.transform.localPosition.z != _zUp) {
            Vector3 newPos = piece.transform.localPosition;
            newPos.z = _zUp;
            piece.transform.localPosition = newPos;
        }

	}

	/// <summary>
	/// If a forward raycast from the piece hits something on the Default layer, the piece stays
	/// enlarged. With no hit, it shrinks back to _OriginalScale. Either way it is lowered to _zDown
	/// before PieceInPlace checks it.
	/// </summary>
	protected override void DeactivatePiece (GameObject piece) { //When player lets go of a piece
        RaycastHit raycastHit;

        if (!Physics.Raycast(piece.transform.position, Vector3.forward, out raycastHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"))) {
            piece.transform.localScale = _OriginalScale;
        }

        Vector3 newPos = piece.transform.localPosition;
        newPos.z = _zDown;
        piece.transform.localPosition = newPos;

        bool pieceInPlace = PieceInPlace (piece);

        // A piece that does not fit is lifted back to _zUp and kept inside boxRect. Its collider
        // centre is projected to screen pixels, and each limit it crosses moves it back onto that
        // limit. Horizontally the limits are boxRect.x and boxRect.x + width. Vertically they are
        // boxRect.y at the low end and Screen.height - boxRect.y at the high end.
        if (!pieceInPlace) {

            newPos = piece.transform.localPosition;
            newPos.z = _zUp;
            piece.transform.localPosition = newPos;

            Vector2 ScreenPos = Camera.main.WorldToScreenPoint (piece.transform.TransformPoint (piece.GetComponent<BoxCollider>().center));

            if (ScreenPos.x < boxRect.x) {
                Vector3 pos = piece.transform.position;
                pos.x = Camera.main.ScreenToWorldPoint (new Vector3 (boxRect.x, ScreenPos.y, 0)).x;
                piece.transform.position = pos;
            }

            if (ScreenPos.x > boxRect.x + boxRect.width) {
                Vector3 pos = piece.transform.position;
                float pieceWidth = piece.GetComponent<BoxCollider> ().size.x;
                // The right limit backs off by the collider's x size times Screen.width. For
                // example, a size of 0.05 on a 1000-pixel-wide screen places the piece 50 pixels
                // left of the box's right edge.
                pos.x = Camera.main.ScreenToWorldPoint (new Vector3 (boxRect.x + boxRect.width - pieceWidth * Screen.width, ScreenPos.y, 0)).x;
                piece.transform.position = pos;
            }

            if (ScreenPos.y > Screen.height - boxRect.y) {
                Vector3 pos = piece.transform.position;
                pos.y = Camera.main.ScreenToWorldPoint (new Vector3 (ScreenPos.x, Screen.height - boxRect.y, 0)).y;
                piece.transform.position = pos;
            }

            if (ScreenPos.y < boxRect.y) {
                Vector3 pos = piece.transform.position;

                pos.y = Camera.main.ScreenToWorldPoint (new Vector3 (ScreenPos.x, boxRect.y, 0)).y;
                piece.transform.position = pos;
            }
        }
    }

	/// <summary>
	/// Only a piece whose forward raycast hits the Default layer is turned. It turns 90° about the
	/// world back axis through its collider centre, so it spins in place rather than around its
	/// pivot.
	/// </summary>
	protected override void RotatePiece (GameObject piece) { //When player rotates a piece
        RaycastHit raycastHit;

        if (Physics.Raycast(piece.transform.position, Vector3.forward, out raycastHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default")))
        {
            SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle piece rotate", 1f, false);
            Vector3 rotatePosition = piece.transform.TransformPoint(piece.GetComponent<BoxCollider>().center);
            piece.transform.RotateAround(rotatePosition, Vector3.back, 90);

            float pieceRotation = piece.transform.localRotation.eulerAngles.z;

            // Angles within 10° of zero snap to exactly zero, so float drift from repeated turns
            // does not block a match. Euler z runs from 0 to 360, so drift below a full turn reads
            // just under 360.
            if ( ( pieceRotation > 0 && pieceRotation < 10 ) || pieceRotation > 350 )
            {
                piece.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }

	/// <summary>
	/// Keeps a placed piece at double size, doubling it again if it is back at its original scale,
	/// which matches the size it had while held. A PiecePlaced1 particle effect is then spawned as
	/// a child of the piece, with a fixed local offset and scale, so it moves with the piece.
	/// </summary>
	protected override void PiecePlaced (GameObject piece) { //When player connects a piece to the puzzle
        SoundSource2 = SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle piece place", 1f, false);

        if (piece.transform.localScale == _OriginalScale)
        {
            piece.transform.localScale = piece.transform.localScale * 2f;
        }

        GameObject particleSystem = Instantiate(Resources.Load("ParticleEffects/PiecePlaced1")) as GameObject;
        particleSystem.transform.parent = piece.transform;
        particleSystem.transform.localPosition = new Vector3(-0.0088f, -0.0083f, 0.009f);
        particleSystem.transform.localScale = new Vector3(0.007985028f, 0.007485963f, 0.01854419f);
    }

	/// <summary>
	/// Stores the values passed in so the moves and time properties can be read after solving. Then
	/// it broadcasts PUZZLE_SOLVED with the time as payload, which FairyWinDust listens for.
	/// </summary>
	protected override void PuzzleSolved (int moves, float time) { //When puzzle is solved
        _solved = true;
		_moves = moves;
		_time = time;

        EventHandler.TriggerEvent(EEventID.PUZZLE_SOLVED, _time);
    }

    protected override GameObject ScatterPiece(GameObject piece) {
        return null;
    }

    /// <summary>
    /// Event-handler form of OnHint: the payload is ignored and the parameterless OnHint is called.
    /// </summary>
    public void OnHint(object data)
    {
        OnHint();
    }
}
