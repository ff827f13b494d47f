/*
 * Plays the win particles and animation when PUZZLE_SOLVED fires, and pays charms by difficulty
 * when OnAnimationEnd runs. In Start and at each animation end, the object is stopped and moved
 * 1000 units along each axis.
 */
using UnityEngine;

public class FairyWinDust : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        EventHandler.AddListener(EEventID.PUZZLE_SOLVED, OnPuzzleSolved);
        GetComponent<ParticleSystem>().Stop();
        transform.Translate(1000, 1000, 1000);
    }

    private void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.PUZZLE_SOLVED, OnPuzzleSolved);
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void OnAnimationPreEnd()
    {
        GetComponent<ParticleSystem>().Stop();
    }

    public void OnAnimationEnd()
    {
        // Pays 5, 10 or 20 charms for Easy, Medium or Hard, each tagged with the current scene
        // name and a win key.
        if (PersistantInfo.g_ptrPuzzleData.Value == EPuzzleDifficuilty.Easy)
        {
            GameEconomyManager.Instance.AddCharms(5, Application.loadedLevelName, "win_easy");
        }
        else if (PersistantInfo.g_ptrPuzzleData.Value == EPuzzleDifficuilty.Medium)
        {
            GameEconomyManager.Instance.AddCharms(10, Application.loadedLevelName, "win_medium");
        }
        else if (PersistantInfo.g_ptrPuzzleData.Value == EPuzzleDifficuilty.Hard)
        {
            GameEconomyManager.Instance.AddCharms(20, Application.loadedLevelName, "win_hard");
        }
		transform.Translate(1000, 1000, 1000);
        GetComponent<Animation>().Stop();
	}

    public void OnPuzzleSolved(object data)
    {
        GetComponent<ParticleSystem>().Play();
        GetComponent<Animation>().Play();
    }

}
