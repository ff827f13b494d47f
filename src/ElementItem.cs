using UnityEngine;
using UnityEngine.UI;

public class ElementItem : MonoBehaviour {

	Transform	m_ptrPicturePanel;
	Image		m_ptrCharms;
	Image		m_ptrStore;
	MakeScenePurchaseDialogue MakeScenePurchase;
	PurchaseData PMakeSceneData;

	private MakeSceneData	m_ptrData = new MakeSceneData();
    private bool m_bIsRefreshed;

    /// <summary>
    /// Looked up on every enable, so the panel reference follows the current hierarchy.
    /// </summary>
    void OnEnable () {
		m_ptrPicturePanel = transform.root.FindChild("PicturePanel/PictureMask/UserContent");
	}

    void Start()
    {
        MakeScenePurchase = transform.root.FindChild("PurchasePopUp").GetComponent<MakeScenePurchaseDialogue>();
        PMakeSceneData = MakeScenePurchase.WinterPData;

        // Check both whether the item's meant to be bought separately (= whether we aren't handling any other objects that belong to the same in-app purchase) and whether the user has purchased the winter upgrade.
        // Do it from here rather than elsewhere since we know Winter characters will load later than other content.
        if ((SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 32) == 32 && !m_bIsRefreshed && m_ptrData.storeCost > 0f)
        {
            // Make "winter" characters have 0 cost (then on the next .Refresh will appear as such)
            RefreshItems("winter");
        }

        EventHandler.AddListener(EEventID.EVENT_PURCHASE_SUCCESS, RefreshItems);
    }

    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_PURCHASE_SUCCESS, RefreshItems);
    }

    public MakeSceneData Data
	{
		// Assigning Data rebuilds the buy buttons and the sprite, so RefreshItems sets Data again
		// to apply a zero store cost.
		set{ m_ptrData = value; InitialisePurchaseData(); LoadClickableImage();}
	}

   void RefreshItems(object data)
    {
        if ((string)data == "winter")
        {
            if (PMakeSceneData != null)
            {
                // m_bIsRefreshed makes the refresh run at most once per item, even if the purchase
                // event fires again.
                if (!m_bIsRefreshed && (SecurePlayerPrefs.GetInt("PurchaseMask", Constant.PLAYERPREFPASSWORD) & 32) == 32)
                {
                    for (int i = 0; i < PMakeSceneData.m_pszMakeSceneData.Length; i++)
                    {
                        // Only items whose Id is in the purchase's list are freed; free items are
                        // left as they are.
                        if (m_ptrData.Id == PMakeSceneData.m_pszMakeSceneData[i] && m_ptrData.storeCost > 0f)
                        {
                            MakeSceneData data1 = m_ptrData;
                            data1.storeCost = 0f;

                            // Same as calling FinishPurchase() in upgrade only cases
                            Data = data1;

                            // Don't try to find the object to refresh more than once.
                            m_bIsRefreshed = true;
                        }
                    }
                }

            }
        }
        
    }

    #region Character/Props in-app purchase methods

    void InitialisePurchaseData()
    {
        m_ptrCharms = this.transform.FindChild("Charms").GetComponent<Image>();
        m_ptrStore = this.transform.FindChild("Store").GetComponent<Image>();

        // Item can be bought in-app
        if (m_ptrData.charmsCost > 0 && m_ptrData.storeCost == 0)
        {
            gameObject.GetComponent<Button>().enabled = false;

            m_ptrCharms.enabled = true;
            m_ptrCharms.gameObject.GetComponent<Button>().enabled = true;
            m_ptrCharms.transform.FindChild("Text").GetComponent<Text>().enabled = true;
            m_ptrCharms.transform.FindChild("Text").GetComponent<Text>().text = m_ptrData.charmsCost.ToString();
            m_ptrStore.enabled = false;
            m_ptrStore.gameObject.GetComponent<Button>().enabled = false;
        } // END IF

        // Item is bought as part of a seasonal 'in-app purchase'
        // (m_ptrData.Id is equal to a string used in IAPStoreData.GetPurchaseData()
        else if (m_ptrData.charmsCost == 0 && m_ptrData.storeCost > 0)
        {
            gameObject.GetComponent<Button>().enabled = false;

            m_ptrCharms.enabled = false;
            m_ptrCharms.gameObject.GetComponent<Button>().enabled = false;
            // The store image stays hidden while its button is enabled.
            m_ptrStore.enabled = false;
            m_ptrStore.gameObject.GetComponent<Button>().enabled = true;
        } // END ELSE IF

        // Non purchasable item
        else if (m_ptrData.charmsCost == 0 && m_ptrData.storeCost == 0)
        {
            gameObject.GetComponent<Button>().enabled = true;
            
            m_ptrCharms.enabled = false;
            m_ptrCharms.gameObject.GetComponent<Button>().enabled = false;
            m_ptrStore.enabled = false;
            m_ptrStore.gameObject.GetComponent<Button>().enabled = false;
        } // END ELSE
    } // END FUNCTION

    public void OnClickCharmsBuy()
    {
    }

    public void OnClickStoreBuy()
    {
        SoundManager.Instance.PlayClip("Sound/Tap", 1f, false);

        // Checking .Id isn't as important as it seems, we can just trigger .EVENT_MAS_PURCHASE_OVERLAY
        // From there, PurchaseDataJSON takes care of the checks against m_pszMakeSceneData

        // (Use existing event/data passing mechanisms but handle things within MakeScenePurchaseDialogue, instead of in FairestResource/FairestGameplay.)
        for (int i = 0; i < PMakeSceneData.m_pszMakeSceneData.Length; i++)
        {
            if (m_ptrData.Id == PMakeSceneData.m_pszMakeSceneData[i])
            {
                // Fires once for each matching Id, so a duplicate Id in the list raises the
                // overlay more than once.
                EventHandler.TriggerEvent(EEventID.EVENT_MAS_PURCHASE_OVERLAY, "winter");
            }
        }
    }

    #endregion

    #region "Don't destroy" (on purchase) methods

    public void OnClickElement()
	{
		// Check current scene name
		if (ScenePanelActions.g_bCurrentSceneName == m_ptrData.SceneName)
		{
			MyUpsightPlugin.FireUpsightEvent(m_ptrData.SceneName + "_" + m_ptrData.Name, Constant.UPSIGHTUSER, "make_a_scene", "PlacedObjects", 0);
            MyTreasureDataPlugin.FireTreasureDataEvent("PlacedObjects", "make_a_scene", m_ptrData.SceneName, m_ptrData.Name);

            SoundManager.Instance.PlayClip("Sound/MAS_SFX/object placed", 1f, false);

            EventHandler.TriggerEvent(EEventID.EVENT_ITEM_CLICK, m_ptrData);
		}
	}

	void LoadClickableImage()
	{
		switch (m_ptrData.EElementTypes)
		{
		case ElementTypes.IMAGE:
			GetComponent<Image>().sprite = Resources.Load<Sprite>( "SpritesArt/MakeScene/Small/Images/" + m_ptrData.SceneName + "/" + m_ptrData.Name );
			break;

		case ElementTypes.CHARACTER:
			GetComponent<Image>().sprite = Resources.Load<Sprite>( "SpritesArt/MakeScene/Small/Characters/" + m_ptrData.SceneName + "/" + m_ptrData.Name );
			break;
		}
		
		// Sizes the image to the loaded sprite; for other element types the sprite is left
		// unchanged.
		GetComponent<Image>().SetNativeSize();
	} // END FUNCTION

    #endregion
}
