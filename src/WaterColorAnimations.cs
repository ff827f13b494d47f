/*
 * Handles animation events for the water color tool roll and the kit, and the return button. Start
 * takes the WaterColorManager from the parent, which every callback uses for its buttons,
 * animators and clips. The roll-up start disables the pad, glitter, stamp and sticker buttons, and
 * the roll-back end enables them again and hides the return button. The kit-down end hides all
 * panels.
 */
using UnityEngine;

public class WaterColorAnimations : MonoBehaviour
{
    WaterColorManager m_ptrManager;

    // Use this for initialization
    void Start()
    {
        m_ptrManager = transform.parent.GetComponent<WaterColorManager>();
    }

    public void AnimCallback_StartRollUp()
    {
        m_ptrManager.M_ptrPad.GetComponent<UnityEngine.UI.Button>().interactable = false;
        m_ptrManager.M_ptrGlitter.GetComponent<UnityEngine.UI.Button>().interactable = false;
        m_ptrManager.M_ptrStamp.GetComponent<UnityEngine.UI.Button>().interactable = false;
        m_ptrManager.M_ptrSticker.GetComponent<UnityEngine.UI.Button>().interactable = false;
    }

    public void AnimCallback_StartKitRollUp()
    {
        m_ptrManager.M_ptrKitAnimator.SetTrigger("t_KitUp");
        SoundManager.Instance.PlayClip(m_ptrManager.ToolBoxClose);
    }

    public void AnimCallback_StartRollDown()
    {
        
        m_ptrManager.M_ptrRollAnimator.SetTrigger("t_RollBack");
        SoundManager.Instance.PlayClip(m_ptrManager.ToolBoxOpen);
    }
    
    public void AnimCallback_RollUpDone()
    {
        transform.FindChild("ReturnButton").gameObject.SetActive(true);
    }

    public void AnimCallback_RollBackDone()
    {
        m_ptrManager.M_ptrPad.GetComponent<UnityEngine.UI.Button>().interactable = true;
        m_ptrManager.M_ptrGlitter.GetComponent<UnityEngine.UI.Button>().interactable = true;
        m_ptrManager.M_ptrStamp.GetComponent<UnityEngine.UI.Button>().interactable = true;
        m_ptrManager.M_ptrSticker.GetComponent<UnityEngine.UI.Button>().interactable = true;

        transform.FindChild("ReturnButton").gameObject.SetActive(false);
    }

    public void AnimCallback_KitUpDone()
    {
            
    }

    public void AnimCallback_KitDownDone()
    {
        m_ptrManager.HideAllPanels();
    }
    
    public void OnClick_ReturnButton()
    {
        // The button acts only while layer 0 of the roll animator is in the "NewRollOut" state. At
        // any other time the click is ignored.
        if (m_ptrManager.M_ptrRollAnimator.GetCurrentAnimatorStateInfo(0).IsName("NewRollOut"))
        {
            m_ptrManager.ResetScrollRects();
            m_ptrManager.M_ptrKitAnimator.SetTrigger("t_KitDown");
        }
    }
}
