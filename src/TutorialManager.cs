/*
 * Runs one tutorial object at a time, chosen by the scene that has just finished loading, and
 * keeps a shared TutorialCache of which tutorials were shown. It listens to MySceneManager: a load
 * start puts it on standby, and a completed load swaps in that scene's tutorial and resumes
 * Execute each frame. Scenes not listed stay on standby. Start loads the cache from
 * TutorialCache.JSON in persistentDataPath, or fills defaults when the file is absent.
 */
using System.IO;
using UnityEngine;

public class TutorialManager:MonoBehaviour
{
	private ITutorial m_ptrCurrentTutorial;

	public static TutorialCache m_ptrCache;

	/// <summary>
	/// Cleared at the start of each Update, so a value set during a frame lasts only until the next
	/// frame begins.
	/// </summary>
	public static bool g_EscHandled;
    bool bStandby;

	void Awake ()
	{
	}

	void OnEnable ()
	{
		MySceneManager.Instance.OnLevelLoaded += OnSceneChange;
        MySceneManager.Instance.OnLoadStarted += OnLoading;
	}

	void OnDisable ()
	{
		MySceneManager.Instance.OnLevelLoaded -= OnSceneChange;
        MySceneManager.Instance.OnLoadStarted -= OnLoading;
	}

	// Use this for initialization
	void Start ()
	{
        // Starts on standby with a VideosTutorial, so nothing executes until a load completes in a
        // listed scene.
        bStandby = true;
		m_ptrCache = new TutorialCache ();

		if (!File.Exists (Application.persistentDataPath + "/TutorialCache.JSON")) {
			m_ptrCache.PopulateDefault ();
		} else
			m_ptrCache.Load ();

		m_ptrCurrentTutorial = new VideosTutorial ();
		m_ptrCurrentTutorial.Init ();
	}
	
	// Update is called once per frame
	void Update ()
	{
        g_EscHandled = false;

        if (!bStandby)
            m_ptrCurrentTutorial.Execute();

		// Escape reaches OnClickOkay even while on standby.
		if (Input.GetKeyDown (KeyCode.Escape))
			m_ptrCurrentTutorial.OnClickOkay ();
	}

	public void OnSceneChange (string SceneName)
	{
        bStandby = false;

		switch (SceneName) {
		case "WatchVideo":
            {
				m_ptrCurrentTutorial = new VideosTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "CharacterBios":
            {
				m_ptrCurrentTutorial = new BiosTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "PuzzleSelection":
            {
				m_ptrCurrentTutorial = new PuzzleSelectionTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "DressUp":
            {
				m_ptrCurrentTutorial = new DressUpTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "Puzzle":
            {
				m_ptrCurrentTutorial = new PuzzleTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "Hub":
            {
				m_ptrCurrentTutorial = new HubTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "WaterColor":
            {
				m_ptrCurrentTutorial = new WaterColorTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

		case "MakeAScene":
            {
				m_ptrCurrentTutorial = new MakeSceneTutorial ();
				m_ptrCurrentTutorial.Init ();
			}
			break;

        default:
            {
                // A scene without a tutorial keeps the previous tutorial object but stops
                // executing it.
                bStandby = true;
            }
            break;
		}
	}

    public void OnLoading(string SceneName)
    {
        bStandby = true;
    }

	/// <summary>
	///  Reset the whole tutorial to Default but omitting [h_05] [h_08]
	/// </summary>
	public void Reset ()
	{
		// Marks every tutorial except h_05 and h_08 as unshown and saves the cache. Start must
		// have created m_ptrCache first.
		foreach (TutorialData tutorial in m_ptrCache.m_pszTutorials) {
			if (tutorial.m_sID == "h_05" || tutorial.m_sID == "h_08")
				continue;
			else
				tutorial.m_bShown = false;
		}

		m_ptrCache.Save ();
	}
}
