/*
 * On the solved event, fades the full puzzle picture in over the board and then opens the win
 * screen. Start loads the texture named by the current puzzle data into the renderer's first
 * material and makes it fully transparent. While blending, each Update starts a Blend coroutine
 * that raises alpha by 0.015 one frame later. Once alpha reaches 1, ShowWin runs 4.1 s later to
 * open the rating panel. OnResetGame returns everything to the transparent starting state.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class PuzzleWinImageBlend : MonoBehaviour {

    bool m_bIsBlending;
    float m_fLerpFactor;
    GameObject m_ptrWinRatingPanel;
    Texture m_ptrTexture;
    Material m_ptrTarget;

    public Button charm_button;
    

	// Use this for initialization
	void Start ()
    {
        EventHandler.AddListener(EEventID.PUZZLE_SOLVED, OnPuzzleSolved);
        m_bIsBlending = false;
        m_fLerpFactor = 0.0f;

        m_ptrTarget = this.GetComponent<Renderer>().materials[0];

        m_ptrTexture = Resources.Load<Texture>("SpritesArt/Puzzle/puzzle pieces textures/" + PersistantInfo.g_ptrPuzzleData.Key.PuzzleTexture);

        m_ptrTarget.SetTexture("_MainTex",m_ptrTexture);
        m_ptrTarget.color = new Color(1, 1, 1, 0);

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_bIsBlending)
        {
            // A new coroutine starts every frame. About 67 steps (1 / 0.015 ≈ 66.7) reach full
            // alpha, which is roughly 1.1 s at 60 fps.
            StartCoroutine("Blend");
        }
    }
    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.PUZZLE_SOLVED, OnPuzzleSolved);
    }

    void OnPuzzleSolved(object data)
    {
        m_bIsBlending = true;
        m_fLerpFactor = 0.0f;
        m_ptrTarget.color = new Color(1, 1, 1, 0);
        this.gameObject.SetActive(true);
    }

    IEnumerator Blend()
    {
        // The charm button stays disabled until OnResetGame re-enables it.
        charm_button.enabled = false;
        yield return null;
        m_ptrTarget.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), m_fLerpFactor);

        m_fLerpFactor += 0.015f;
        // Coroutines from earlier frames may still finish after the factor passes 1. Checking and
        // clearing the flag here means ShowWin is invoked only once.
        if(m_fLerpFactor >= 1.0f && m_bIsBlending)
        {
            m_bIsBlending = false;
            Invoke("ShowWin", 4.1f);
        }

    }

    void ShowWin()
    {
        GameObject winScreen = GameObject.Find("Canvas").transform.FindChild("PuzzleWinScreen").gameObject;

        m_ptrWinRatingPanel = winScreen.transform.FindChild("WinRating").gameObject;
		winScreen.SetActive (true);
        m_ptrWinRatingPanel.SetActive(true);
        m_ptrWinRatingPanel.GetComponent<WinAnimationHandler>().DoAnimation();
        SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle win", 1.0f, false);

    }
    
    

    public void OnResetGame()
    {
        m_bIsBlending = false;
        m_fLerpFactor = 0.0f;
        m_ptrTarget.color = new Color(1, 1, 1, 0);
        charm_button.enabled = true;
    }
}
