/*
 * Plays the win-rating animation chosen by the last achievement, and handles the sounds,
 * particles, banner changes and completion flag for its stages. Start caches the Animator, the on
 * and off sprites for three hearts, and their Image components. DoAnimation picks an Animator
 * trigger from PersistantInfo.gLastAchievement. The other public methods play a sound with
 * sparkles under particular hearts, swap the small banner labels, or set the static
 * TransitionsDone flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinAnimationHandler : MonoBehaviour
{
    Image[] m_pszHearts;

    Animator m_ptrAnimator;
    Sprite m_pszGlowSprites = new Sprite();
    Sprite[] m_pszOnSprites = new Sprite[3];
    Sprite[] m_pszOffSprites = new Sprite[3];

    bool m_bIsInitialized;

    /// <summary>
    /// Cleared in Start and set only by OnFullAnimationsDone.
    /// </summary>
    public static bool TransitionsDone = false;

    void Start()
    {
        m_bIsInitialized = true;
        TransitionsDone = false;
        m_ptrAnimator = this.gameObject.GetComponent<Animator>();

        for (int i = 0; i < 3; ++i)
        {
            // For example, i = 0 loads Heart_1_On, and the loop below loads the matching _Off
            // sprites.
            m_pszOnSprites[i] = Resources.Load<Sprite>("SpritesArt/Puzzle/Rewards2/Heart_" + (i + 1) + "_On");
        }

        for (int i = 0; i < 3; ++i)
        {
            m_pszOffSprites[i] = Resources.Load<Sprite>("SpritesArt/Puzzle/Rewards2/Heart_" + (i + 1) + "_Off");
        }

        m_pszHearts = new Image[3];
        for (int i = 0; i < 3; ++i)
        {
            // Expects children Items/Heart_1 to Heart_3, and a missing one throws.
            m_pszHearts[i] = transform.FindChild("Items/Heart_" + (i + 1).ToString()).GetComponent<Image>();
        }
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
   
    public void Skip()
    {
        m_ptrAnimator.SetTrigger("t_Skip");
    }    

    public void DoAnimation()
    {
        // DoAnimation can run right after the object is activated, before Unity has called Start.
        // Unity still calls Start later, so loading repeats and TransitionsDone is reset to false
        // at that point.
        if(!m_bIsInitialized)
        {
            Start();
        }

        // Any achievement not listed here sets no trigger, so no animation starts.
        switch(PersistantInfo.gLastAchievement)
        {
            case Achievements.PERFECT:
                m_ptrAnimator.SetTrigger("t_Purple");
                break;
            case Achievements.NOHINTS:
                m_ptrAnimator.SetTrigger("t_Blue");
                break;
            case Achievements.FASTEST:
                m_ptrAnimator.SetTrigger("t_Pink");
                break;
            case Achievements.PERFECT_NOHINTS:
                m_ptrAnimator.SetTrigger("t_PerfectNoHints");
                break;
            case Achievements.FASTEST_NOHINTS:
                m_ptrAnimator.SetTrigger("t_FastestNoHints");
                break;
            default:
                break;
        }
    }
    
    public void OnFadeStart()
    {
        // Only the two combined achievements change the banner, each leaving exactly one label
        // active. Other achievements leave the banner as it is.
        switch (PersistantInfo.gLastAchievement)
        {
            case Achievements.PERFECT_NOHINTS:
                transform.FindChild("BannerSmall/FastestTime").gameObject.SetActive(false);
                transform.FindChild("BannerSmall/NoHints").gameObject.SetActive(true);
                transform.FindChild("BannerSmall/PerfectPuzzle").gameObject.SetActive(false);
                break;
            case Achievements.FASTEST_NOHINTS:
                transform.FindChild("BannerSmall/FastestTime").gameObject.SetActive(true);
                transform.FindChild("BannerSmall/NoHints").gameObject.SetActive(false);
                transform.FindChild("BannerSmall/PerfectPuzzle").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Heart_1 sparkles for perfect, Heart_2 for no hints and Heart_3 for fastest. The combined
    /// handlers sparkle both hearts involved. Play(true) also starts any child particle systems.
    /// </summary>
    public void OnPerfectNoHintsEnd()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle happy 2", 1.0f, false);
        transform.FindChild("Items/Heart_1/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
        transform.FindChild("Items/Heart_2/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
    }
    
    public void OnFastestNoHintsEnd()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle happy 2", 1.0f, false);
        transform.FindChild("Items/Heart_3/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
        transform.FindChild("Items/Heart_2/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
    }


    public void OnPerfectEnd()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle happy 2", 1.0f, false);
        transform.FindChild("Items/Heart_1/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
        
    }

    public void OnHintEnd()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle happy 2", 1.0f, false);
        transform.FindChild("Items/Heart_2/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
    }

    public void OnFastEnd()
    {
        SoundManager.Instance.PlayClip("Sound/SFX/Puzzle/puzzle happy 2", 1.0f, false);
        transform.FindChild("Items/Heart_3/sparkleheartsV4").GetComponent<ParticleSystem>().Play(true);
    }

    public void OnFullAnimationsDone()
    {
        // A static flag, so any script can poll it without a reference to this component.
        TransitionsDone = true;
    }
}
