/*
 * Drives a two-tab sticker panel that switches between an items list and a characters list. Start
 * finds the Items and Characters tab objects under this transform and both scroll panels under the
 * parent's ContentScroll, then opens on the characters tab. OnClickSticker takes "ITEMS" or
 * "CHARACTERS". It shows the matching panel, swaps the tab sprites and positions, disables the
 * active tab's button and raises EVENT_STICKER_CLICK with the same string.
 */
using UnityEngine;
using UnityEngine.UI;


public class StickerScroll : MonoBehaviour {

    private GameObject m_ptrItems;
    private GameObject m_ptrCharacters;

    private GameObject m_ptrItemsScroll;
    private GameObject m_ptrCharactersScroll;

    public Sprite Image_On;
    public Sprite Image_Off;

    public Sprite Character_On;
    public Sprite Character_Off;

    private Vector3 m_v3OffPos;
    private Vector3 m_v3OnPos;

	// Use this for initialization
	void Start () {
        m_ptrItems = transform.FindChild("Items").gameObject;
        m_ptrCharacters = transform.FindChild("Characters").gameObject;

        // The active tab sits at (20, 0) and the inactive one at (-20, 260) in local space, so
        // switching tabs swaps these two positions.
        m_v3OffPos = new Vector3(-20.0f, 260.0f, 0.0f);
        m_v3OnPos = new Vector3(20.0f, 0.0f, 0.0f);

        // Both panels must be found before ShowCharactersScroll below, which uses them right away.
        m_ptrItemsScroll = transform.parent.FindChild("ContentScroll/ItemsPanel").gameObject;
        m_ptrCharactersScroll = transform.parent.FindChild("ContentScroll/CharactersPanel").gameObject;

        ShowCharactersScroll();

        // Start sets the sprites but not Button.enabled, so both buttons keep their scene setting
        // until the first click.
        m_ptrItems.GetComponent<Image>().sprite = Image_Off;
        m_ptrCharacters.GetComponent<Image>().sprite = Character_On;

        
        EventHandler.TriggerEvent(EEventID.EVENT_STICKER_CLICK, "CHARACTERS");

        m_ptrItems.transform.localPosition = m_v3OffPos;
        m_ptrCharacters.transform.localPosition = m_v3OnPos;
    }

    public void OnClickSticker(string _type)
    {
        SoundManager.Instance.PlayClip("Sound/MAS_SFX/tap on object", 1f, false);

        // Any other string skips the switch and leaves panels and tabs unchanged, but the tap
        // sound still plays and the event below still fires with that string.
        switch(_type)
        {
            case "ITEMS":
                {
                    ShowItemsScroll();

                    m_ptrItems.GetComponent<Button>().enabled = false;
                    m_ptrCharacters.GetComponent<Button>().enabled = true;

                    m_ptrItems.GetComponent<Image>().sprite = Image_On;
                    m_ptrCharacters.GetComponent<Image>().sprite = Character_Off;

                    m_ptrItems.transform.localPosition = m_v3OnPos;
                    m_ptrCharacters.transform.localPosition = m_v3OffPos;
                    break;
                }

            case "CHARACTERS":
                {
                    ShowCharactersScroll();

                    m_ptrItems.GetComponent<Button>().enabled = true;
                    m_ptrCharacters.GetComponent<Button>().enabled = false;

                    m_ptrItems.GetComponent<Image>().sprite = Image_Off;
                    m_ptrCharacters.GetComponent<Image>().sprite = Character_On;

                    m_ptrItems.transform.localPosition = m_v3OffPos;
                    m_ptrCharacters.transform.localPosition = m_v3OnPos;
                    break;
                }
        }

        EventHandler.TriggerEvent(EEventID.EVENT_STICKER_CLICK, _type);
    }

    void ShowItemsScroll()
    {
        m_ptrItemsScroll.SetActive(true);
        // Content is moved back to x = -600 each time the panel is shown, so a reopened tab starts
        // at the same scroll position rather than where it was left.
        m_ptrItemsScroll.transform.FindChild("Mask/Content").localPosition = new Vector3(-600.0f, 0.0f, 0.0f);

        m_ptrCharactersScroll.SetActive(false);
    }

    void ShowCharactersScroll()
    {
        m_ptrItemsScroll.SetActive(false);

        m_ptrCharactersScroll.SetActive(true);
        m_ptrCharactersScroll.transform.FindChild("Mask/Content").localPosition = new Vector3(-600.0f, 0.0f, 0.0f);
    }
}
