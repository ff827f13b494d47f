/*
 * Keeps a layered dress-up doll in sync with item clicks, and saves and restores each character's
 * outfit through a JSON file in persistent storage. Awake builds the save collection, loads the
 * file and subscribes PlaceItem to the item-click event. A caller must run InitialiseAvatarItems
 * to bind the layer images before CustomiseDoll, which picks the mannequin, clears every clothing
 * layer and reapplies the saved outfit. PlaceItem toggles items on and off, keeps tops and skirts
 * apart from whole dresses, and adjusts the static hashInt counter. SaveAvatarFashion runs on
 * destroy or pause while the dress-up panel is active, storing each layer's sprite name, or the
 * marker "NULL" when the layer is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One component per doll; the clothing layers are UI Images on named children of this transform,
/// and the saved outfit is kept per character name.
/// </summary>
public class Avatar : MonoBehaviour {

    /// <summary>
    /// Running total shared by every Avatar instance: picking an item adds the first value from a
    /// System.Random seeded with that item's Id, and removing it subtracts the same value. The same
    /// seed gives the same sequence within one runtime, so picking and then removing item 12 leaves
    /// the total where it was. Hair picks only ever add, because hair has no remove branch. The sum
    /// is plain int arithmetic, so it wraps on overflow unless a checked context is used.
    /// </summary>
    public static int hashInt = 0;

    /// <summary>
    /// Payload of the most recent item click; PlaceItem overwrites it on every event, and its Id,
    /// type and image names drive all the branches there.
    /// </summary>
    private DressUpData m_ptrDressUpData;
    /// <summary>
    /// Entry for the current character, found by DollName in the static saved list; CustomiseDoll
    /// treats null as a sign to rebuild the collection and reload the file.
    /// </summary>
    private DollDressSavingData m_SavingData;

    //Variables
    private DollDressSavingDataCollection m_Collection;

    //Images
    private UnityEngine.UI.Image m_ptrHair_Back;
    private UnityEngine.UI.Image m_ptrCape_Back;
    private UnityEngine.UI.Image m_ptrDressBack;
    private UnityEngine.UI.Image m_ptrTopBack;
    private UnityEngine.UI.Image m_ptrLeggin;
    private UnityEngine.UI.Image m_ptrShoe;
    private UnityEngine.UI.Image m_ptrTopFront;
    private UnityEngine.UI.Image m_ptrSkirt;
    private UnityEngine.UI.Image m_ptrDressFront;
    private UnityEngine.UI.Image m_ptrNeck;
    private UnityEngine.UI.Image m_ptrBag;
    private UnityEngine.UI.Image m_ptrCape_Front;
    private UnityEngine.UI.Image m_ptrHair_Front;
    private UnityEngine.UI.Image m_ptrHat;
    /// <summary>
    /// Mannequin base image; ResetAvatar never touches it, and only CustomiseDoll changes its
    /// sprite.
    /// </summary>
    private UnityEngine.UI.Image m_ptrDoll;

    // Sprites
    [HideInInspector]
    public string m_sCurrentCharacter;
    /// <summary>
    /// Sprite pool searched by exact name for hair, dresses, tops, skirts, leggings, necks and
    /// bags. Saving records sprite names, so loading must search the same pool the item was placed
    /// from.
    /// </summary>
    public List<Sprite> DressUpItems;
    /// <summary>
    /// Second sprite pool, used for capes, shoes and hats; shoe and hat sprites are looked up under
    /// the item's display name with "_0" appended.
    /// </summary>
    public List<Sprite> MultipleImageItems;    

	/// <summary>
	/// Creates fresh data holders before any other method runs, so m_SavingData starts non-null,
	/// and CustomiseDoll takes its direct path on the first call.
	/// </summary>
	void Awake () {
		m_ptrDressUpData = new DressUpData ();
        m_SavingData = new DollDressSavingData();
        m_Collection = new DollDressSavingDataCollection();

        // Fills the collection from the JSON file in the app's persistent data folder;
        // SaveAvatarFashion and ResetCharacter write back to this same path.
        m_Collection.LoadFromFile(Application.persistentDataPath + "/DollDressSavingData.JSON");
        // Every item click in the dress-up screen reaches PlaceItem from here on; OnDestroy
        // removes the listener, so a destroyed avatar stops receiving events.
        EventHandler.AddListener(EEventID.EVENT_DRESSUP_ITEM_CLICK, PlaceItem);

    }

    /// <summary>
    /// Binds each layer field to the Image on the child with the matching name. It must run before
    /// ResetAvatar, CustomiseDoll, PlaceItem or any save or load, since all of them dereference
    /// these fields. A missing child makes FindChild return null, and the GetComponent call on it
    /// then throws.
    /// </summary>
    public void InitialiseAvatarItems()
    {
        m_ptrHair_Back = transform.FindChild("Hair_Back").GetComponent<UnityEngine.UI.Image>();
        m_ptrCape_Back = transform.FindChild("Cape_Back").GetComponent<UnityEngine.UI.Image>();
        m_ptrDressBack = transform.FindChild("Dress_Back").GetComponent<UnityEngine.UI.Image>();
        m_ptrTopBack = transform.FindChild("Top_Back").GetComponent<UnityEngine.UI.Image>();
        m_ptrLeggin = transform.FindChild("Leggin").GetComponent<UnityEngine.UI.Image>();
        m_ptrShoe = transform.FindChild("Shoe").GetComponent<UnityEngine.UI.Image>();
        m_ptrTopFront = transform.FindChild("Top_Front").GetComponent<UnityEngine.UI.Image>();
        m_ptrSkirt = transform.FindChild("Skirt").GetComponent<UnityEngine.UI.Image>();
        m_ptrDressFront = transform.FindChild("Dress_Front").GetComponent<UnityEngine.UI.Image>();
        m_ptrNeck = transform.FindChild("Neck").GetComponent<UnityEngine.UI.Image>();
        m_ptrBag = transform.FindChild("Bag").GetComponent<UnityEngine.UI.Image>();
        m_ptrCape_Front = transform.FindChild("Cape_Front").GetComponent<UnityEngine.UI.Image>();
        m_ptrHair_Front = transform.FindChild("Hair_Front").GetComponent<UnityEngine.UI.Image>();
        m_ptrHat = transform.FindChild("Hat").GetComponent<UnityEngine.UI.Image>();
        m_ptrDoll = transform.FindChild("Doll").GetComponent<UnityEngine.UI.Image>();
    }

    /// <summary>
    /// Hides and clears all thirteen clothing layers but leaves the mannequin alone. A layer with a
    /// null sprite is what SaveAvatarFashion writes out as "NULL", so the reset also decides what
    /// counts as empty.
    /// </summary>
    public void ResetAvatar()
    {
        //bag
        m_ptrBag.enabled = false;
        m_ptrBag.sprite = null;

        //cape back & front
        m_ptrCape_Back.enabled = false;
        m_ptrCape_Back.sprite = null;

        m_ptrCape_Front.enabled = false;
        m_ptrCape_Front.sprite = null;

        //leggings
        m_ptrLeggin.enabled = false;
        m_ptrLeggin.sprite = null;

        //hats
        m_ptrHat.enabled = false;
        m_ptrHat.sprite = null;

        //top front and back
        m_ptrTopFront.enabled = false;
        m_ptrTopFront.sprite = null;

        m_ptrTopBack.enabled = false;
        m_ptrTopBack.sprite = null;

        //skirt
        m_ptrSkirt.enabled = false;
        m_ptrSkirt.sprite = null;

        //neck
        m_ptrNeck.enabled = false;
        m_ptrNeck.sprite = null;

        //shoes
        m_ptrShoe.enabled = false;
        m_ptrShoe.sprite = null;

        //dress front and back
        m_ptrDressFront.enabled = false;
        m_ptrDressFront.sprite = null;

        m_ptrDressBack.enabled = false;
        m_ptrDressBack.sprite = null;

        //hair front and back
        m_ptrHair_Back.enabled = false;
        m_ptrHair_Back.sprite = null;

        m_ptrHair_Front.enabled = false;
        m_ptrHair_Front.sprite = null;

    }

    /// <summary>
    /// Switches the doll to a character. It clears the layers, sets the mannequin sprite for a
    /// known name, records the name and then reapplies that character's saved outfit. The name is
    /// also the key for the saved entry, so the same string has to match a DollName in the file.
    /// </summary>
    public void CustomiseDoll(string characterName)
    {
        // Clearing first means layers that are "NULL" in the saved entry stay hidden, instead of
        // keeping the previous character's items.
        ResetAvatar();

        switch (characterName)
        {
            case "APPLE":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Apple_Mannequin");
                break;

            case "BRIAR":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Briar_Mannequin");
                break;

            case "CEDAR":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Cedar_Mannequin");
                break;

            case "RAVEN":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Raven_Mannequin");
                break;

            case "MADDIE":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Maddie_Mannequin");
                break;

            case "CERSIE":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Cerise_Mannequin");
                break;

            case "CUPID":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Cupid_Mannequin");
                break;

            case "BLONDIE":
                m_ptrDoll.sprite = Resources.Load<Sprite>("SpritesArt/MirrorMirror/DressUp_Mannequin/Blondie_Mannequin");
                break;

            // An unknown name keeps whatever mannequin sprite was showing, but it is still stored
            // as the current character below.
            default:
                break;
        }

        // It must be set before LoadAvatarFashion, which looks up the saved entry by this name.
        m_sCurrentCharacter = characterName;

        // m_SavingData is non-null after Awake. It only becomes null when an earlier Find found no
        // entry, and then the collection is rebuilt from the file before loading.
        if (m_SavingData != null)
        {
            LoadAvatarFashion();
        }
        else
        {
            m_SavingData = new DollDressSavingData();
            m_Collection = new DollDressSavingDataCollection();
            m_Collection.LoadFromFile(Application.persistentDataPath + "/DollDressSavingData.JSON");

            LoadAvatarFashion();
        }
    }

    /// <summary>
    /// Unsubscribes first so that no click reaches a destroyed object. It then saves, but only
    /// while the dress-up panel under the scene root is active, so leaving another screen does not
    /// overwrite the stored outfit.
    /// </summary>
    void OnDestroy()
    {
        EventHandler.RemoveListener(EEventID.EVENT_DRESSUP_ITEM_CLICK, PlaceItem);
        // The panel is looked up by name from the root on every call; if no child named
        // DressUpPanel exists, FindChild returns null and the access throws.
        if(transform.root.FindChild("DressUpPanel").gameObject.activeInHierarchy)
        {
            SaveAvatarFashion();
        }
    }

    /// <summary>
    /// Unity calls this when the app is paused or resumed. Both calls save while the dress-up panel
    /// is active, so an outfit survives the app being backgrounded.
    /// </summary>
    void OnApplicationPause()
    {
        if (transform.root.FindChild("DressUpPanel").gameObject.activeInHierarchy)
        {
            SaveAvatarFashion();
        }
    }

    /// <summary>
    /// Handles one item click. It stores the payload, branches on the item type, toggles the
    /// matching layers and then reports the choice to analytics. Most types work as toggles: if the
    /// layer already shows the clicked item's sprite, the item is removed; otherwise it is put on.
    /// A type that matches no branch changes no layer but is still reported.
    /// </summary>
    void PlaceItem(object data)
    {
        // Direct cast of the event payload; the event is expected to carry a DressUpData.
        m_ptrDressUpData = (DressUpData)data;  

        // Hair is never removed here: clicking always replaces both hair layers, so the doll keeps
        // some hairstyle.
        if (m_ptrDressUpData.EDressUpTypes == DressTypes.HAIR)
        {
            // The Id is the seed, so each item adds a fixed value: the first Next() for that seed.
            System.Random Random = new System.Random(m_ptrDressUpData.Id);
            hashInt = hashInt + Random.Next();

            SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
            m_ptrHair_Back.enabled = true;
            m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pdata)
            {
                return pdata.name == m_ptrDressUpData.imageOne;
            }
            );
            m_ptrHair_Back.SetNativeSize();

            m_ptrHair_Front.enabled = true;
            m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pdata)
            {
                return pdata.name == m_ptrDressUpData.imageTwo;
            }
            );
            m_ptrHair_Front.SetNativeSize();
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.CAPE)
        {
            // The cape is worn when the back layer already shows imageOne, and clicking the same
            // cape then removes both halves. A different cape replaces the current one.
            if (m_ptrCape_Back.sprite != null && m_ptrCape_Back.sprite.name == m_ptrDressUpData.imageOne)
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrCape_Back.enabled = false;
                m_ptrCape_Front.enabled = false;
                m_ptrCape_Back.sprite = null;
                m_ptrCape_Front.sprite = null;
            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();                             

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                m_ptrCape_Back.enabled = true;
                m_ptrCape_Back.sprite = MultipleImageItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.imageOne;
                }
                );
                m_ptrCape_Back.SetNativeSize();

                m_ptrCape_Front.enabled = true;
                m_ptrCape_Front.sprite = MultipleImageItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.imageTwo;
                }
                );
                m_ptrCape_Front.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.LEGGINS)
        {            
            // Leggings, necks, bags and skirts compare against displayImage without a suffix,
            // because their sprites carry that exact name.
            if (m_ptrLeggin.sprite != null && m_ptrLeggin.sprite.name == m_ptrDressUpData.displayImage)
            {
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrLeggin.enabled = false;
                m_ptrLeggin.sprite = null;
            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                m_ptrLeggin.enabled = true;
                m_ptrLeggin.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.displayImage;
                }
                );
                m_ptrLeggin.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.SHOES)
        {
            // Shoe sprites carry "_0" after the display name: for displayImage "shoe4" the worn
            // check and the lookup both use "shoe4_0".
            if (m_ptrShoe.sprite != null && m_ptrShoe.sprite.name == m_ptrDressUpData.displayImage + "_0")
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrShoe.enabled = false;
                m_ptrShoe.sprite = null;
            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();                

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                m_ptrShoe.enabled = true;
                m_ptrShoe.sprite = MultipleImageItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.displayImage + "_0";
                }
                );
                m_ptrShoe.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.TOPS)
        {
            // A top is treated as worn when the front layer matches imageTwo; imageOne is the back
            // half.
            if (m_ptrTopFront.sprite != null && m_ptrTopFront.sprite.name == m_ptrDressUpData.imageTwo)
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrTopFront.enabled = false;
                m_ptrTopFront.sprite = null;

                m_ptrTopBack.enabled = false;
                m_ptrTopBack.sprite = null;

                // With both top and skirt gone the doll would have no body clothing, so the
                // character's default dress comes back. A skirt still worn keeps the dress off.
                if(m_ptrSkirt.enabled == false)
                {
                    m_ptrDressFront.enabled = true;
                    m_ptrDressBack.enabled = true;
                    EnableDefaultDress(m_sCurrentCharacter);
                }
            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();             

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);

                // A top and a whole dress cannot be shown together, so picking a top clears both
                // dress layers.
                m_ptrDressFront.enabled = false;
                m_ptrDressBack.enabled = false;
                m_ptrDressFront.sprite = null;
                m_ptrDressBack.sprite = null;

                m_ptrTopFront.enabled = true;
                m_ptrTopBack.enabled = true;

                m_ptrTopBack.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.imageOne;
                }
                );

                m_ptrTopFront.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.imageTwo;
                }
                );

                m_ptrTopBack.SetNativeSize();
                m_ptrTopFront.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.SKIRTS)
        {
            // A skirt is the lower half that goes with a top, and it excludes the dress the same
            // way a top does.
            if (m_ptrSkirt.sprite != null && m_ptrSkirt.sprite.name == m_ptrDressUpData.displayImage)
            {
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrSkirt.enabled = false;
                m_ptrSkirt.sprite = null;

                // The same rule as removing a top: the default dress returns only when no top is
                // showing either.
                if (m_ptrTopFront.enabled == false)
                {
                    m_ptrDressFront.enabled = true;
                    m_ptrDressBack.enabled = true;
                    EnableDefaultDress(m_sCurrentCharacter);
                }
            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);

                m_ptrDressFront.enabled = false;
                m_ptrDressBack.enabled = false;
                m_ptrDressFront.sprite = null;
                m_ptrDressBack.sprite = null;

                m_ptrSkirt.enabled = true;
                m_ptrSkirt.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.displayImage;
                }
                );

                m_ptrSkirt.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.DRESSES)
        {
            // Clicking the dress currently on the front layer removes it. If that was already the
            // default dress, the same sprites are set again and the doll looks the same.
            if (m_ptrDressFront.sprite != null && m_ptrDressFront.sprite.name == m_ptrDressUpData.imageTwo)
            {
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                // Removing a dress swaps in the character's default dress instead of leaving the
                // layers empty; for a name EnableDefaultDress does not know, the dress layers keep
                // their sprites.
                EnableDefaultDress(m_sCurrentCharacter);
            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                // A dress covers both halves, so picking one clears any top and skirt before
                // showing the dress.
                m_ptrTopFront.enabled = false;
                m_ptrTopFront.sprite = null;

                m_ptrTopBack.enabled = false;
                m_ptrTopBack.sprite = null;

                m_ptrSkirt.enabled = false;
                m_ptrSkirt.sprite = null;
                
                m_ptrDressFront.enabled = true;
                m_ptrDressBack.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.imageOne;
                }
                );

                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.imageTwo;
                }
                );

                m_ptrDressBack.SetNativeSize();
                m_ptrDressFront.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.NECKS)
        {
            if (m_ptrNeck.sprite != null && m_ptrNeck.sprite.name == m_ptrDressUpData.displayImage)
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrNeck.enabled = false;
                m_ptrNeck.sprite = null;

            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();            

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                m_ptrNeck.enabled = true;
                m_ptrNeck.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.displayImage;
                }
                );

                m_ptrNeck.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.BAGS)
        {
            if (m_ptrBag.sprite != null && m_ptrBag.sprite.name == m_ptrDressUpData.displayImage)
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrBag.enabled = false;
                m_ptrBag.sprite = null;

            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();                

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                m_ptrBag.enabled = true;
                m_ptrBag.sprite = DressUpItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.displayImage;
                }
                );

                m_ptrBag.SetNativeSize();
            }
        }
        else if (m_ptrDressUpData.EDressUpTypes == DressTypes.HATS)
        {
            // Hats follow the shoe rule: they come from the second pool and are named displayImage
            // plus "_0".
            if (m_ptrHat.sprite != null && m_ptrHat.sprite.name == m_ptrDressUpData.displayImage + "_0")
            {
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt - Random.Next();                

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing remove", 1.0f, false);
                m_ptrHat.enabled = false;
                m_ptrHat.sprite = null;

            }
            else
            {                
                System.Random Random = new System.Random(m_ptrDressUpData.Id);
                hashInt = hashInt + Random.Next();

                SoundManager.Instance.PlayClip("Sound/SFX/Mirror Mirror/clothing pick", 1.0f, false);
                m_ptrHat.enabled = true;
                m_ptrHat.sprite = MultipleImageItems.Find(delegate (Sprite pdata)
                {
                    return pdata.name == m_ptrDressUpData.displayImage + "_0";
                }
                );

                m_ptrHat.SetNativeSize();
            }
        }

        // For Analytics(NewUpsight)
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Built after the branches, so each click is reported whether it put an item on or took
        // one off.
        parameters["item_ID"] = m_ptrDressUpData.Id.ToString();
        parameters["Type"] = m_ptrDressUpData.EDressUpTypes.ToString();
        Debug.Log("Id : "+parameters["item_ID"]+" , Type : "+parameters["Type"]);
        
        // Two analytics plugins receive the same event name, screen name, item type and item Id.
        NewUpsightPlugin.FireNewUpsiteEvent("Dressup_Item_Chosen", "Mirror_Mirror", m_ptrDressUpData.EDressUpTypes.ToString(), parameters);
        //For Analytics (TreasureData)
        MyTreasureDataPlugin.FireTreasureDataEvent("Dressup_Item_Chosen", "Mirror_Mirror", m_ptrDressUpData.EDressUpTypes.ToString(), m_ptrDressUpData.Id.ToString());
    }

    /// <summary>
    /// Writes the current layers into the saved entry for m_sCurrentCharacter and then writes the
    /// collection to the JSON file. Layers are saved in pairs that share the back layer's state: if
    /// hair, dress, cape or top has a back sprite, the front sprite's name is read too. An empty
    /// layer is stored as the text "NULL", which LoadAvatarFashion and ResetCharacter also use as
    /// the empty marker.
    /// </summary>
    public void SaveAvatarFashion()
    {
        // Looks the entry up by name in the static list; it is null if no saved entry has this
        // DollName.
        m_SavingData = DollDressSavingDataCollection.m_pszData.Find(delegate (DollDressSavingData pData)
        {
            return pData.DollName == m_sCurrentCharacter;
        }
        );

        if (DollDressSavingDataCollection.m_pszData != null)
        {
            // Only the back half is checked; the front is assumed present whenever the back is, as
            // PlaceItem and LoadAvatarFashion always set both halves together.
            if(m_ptrHair_Back.sprite != null)
            {
                m_SavingData.HairBack = m_ptrHair_Back.sprite.name;
                m_SavingData.HairFront = m_ptrHair_Front.sprite.name;
            }
            else
            {
                // A literal marker string, not a null reference, so the JSON always holds a value
                // and the load side can compare against it.
                m_SavingData.HairBack = "NULL";
                m_SavingData.HairFront = "NULL";
            }

            if(m_ptrDressBack.sprite != null)
            {
                m_SavingData.DressBack = m_ptrDressBack.sprite.name;
                m_SavingData.DressFront = m_ptrDressFront.sprite.name;
            }
            else
            {
                m_SavingData.DressBack = "NULL";
                m_SavingData.DressFront = "NULL";
            }            

            if (m_ptrCape_Back.sprite != null)
            {
                m_SavingData.CapeBack = m_ptrCape_Back.sprite.name;
                m_SavingData.CapeFront = m_ptrCape_Front.sprite.name;
            }
            else
            {
                m_SavingData.CapeBack = "NULL";
                m_SavingData.CapeFront = "NULL";
            }

            if (m_ptrTopBack.sprite != null)
            {
                m_SavingData.TopBack = m_ptrTopBack.sprite.name;
                m_SavingData.TopFront = m_ptrTopFront.sprite.name;
            }
            else
            {
                m_SavingData.TopBack = "NULL";
                m_SavingData.TopFront = "NULL";
            }

            if (m_ptrLeggin.sprite != null)
            {
                m_SavingData.Leggin = m_ptrLeggin.sprite.name;
            }
            else 
            {
                m_SavingData.Leggin = "NULL";
            }

            if (m_ptrShoe.sprite != null)
            {
                m_SavingData.Shoe = m_ptrShoe.sprite.name;
            }
            else
            {
                m_SavingData.Shoe = "NULL";
            }

            if (m_ptrSkirt.sprite != null)
            {
                m_SavingData.Skirt = m_ptrSkirt.sprite.name;
            }
            else
            {
                m_SavingData.Skirt = "NULL";
            }

            if (m_ptrNeck.sprite != null)
            {
                m_SavingData.Neck = m_ptrNeck.sprite.name;
            }
            else
            {
                m_SavingData.Neck = "NULL";
            }

            if (m_ptrBag.sprite != null)
            {
                m_SavingData.Bag = m_ptrBag.sprite.name;
            }
            else
            {
                m_SavingData.Bag = "NULL";
            }

            if (m_ptrHat.sprite != null)
            {
                m_SavingData.Hat = m_ptrHat.sprite.name;
            }
            else
            {
                m_SavingData.Hat = "NULL";
            }

        }

        // Runs even when the static list is null, so the file is rewritten from whatever the
        // collection currently holds.
        m_Collection.SaveToFile(Application.persistentDataPath + "/DollDressSavingData.JSON");
        Debug.Log("Saving avatar fashion of " + m_sCurrentCharacter);
    }

    /// <summary>
    /// Reapplies the saved outfit for m_sCurrentCharacter on top of the cleared layers. Each slot
    /// not marked "NULL" is looked up by exact sprite name in the same pool PlaceItem uses for that
    /// type, then resized and shown. No tops-versus-dress rule is applied here, so the saved
    /// combination is restored as it was stored. Callers reset the layers first, which is why
    /// "NULL" slots need no handling.
    /// </summary>
    private void LoadAvatarFashion()
    {
        m_SavingData = DollDressSavingDataCollection.m_pszData.Find(delegate (DollDressSavingData pData)
        {
            return pData.DollName == m_sCurrentCharacter;
        }
        );

        // ToString on the stored string gives the same text, so this is a plain comparison with
        // the marker; a null field would throw here.
        if(m_SavingData.HairBack.ToString() != "NULL")
        {
            m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.HairBack;
            }
            );
            m_ptrHair_Back.SetNativeSize();
            m_ptrHair_Back.enabled = true;

            m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.HairFront;
            }
            );
            m_ptrHair_Front.SetNativeSize();
            m_ptrHair_Front.enabled = true;
        }

        if (m_SavingData.DressBack.ToString() != "NULL")
        {
            m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.DressBack;
            }
            );
            m_ptrDressBack.SetNativeSize();
            m_ptrDressBack.enabled = true;

            m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.DressFront;
            }
            );
            m_ptrDressFront.SetNativeSize();
            m_ptrDressFront.enabled = true;
        }

        if (m_SavingData.CapeBack.ToString() != "NULL")
        {
            m_ptrCape_Back.sprite = MultipleImageItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.CapeBack;
            }
            );
            m_ptrCape_Back.SetNativeSize();
            m_ptrCape_Back.enabled = true;

            m_ptrCape_Front.sprite = MultipleImageItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.CapeFront;
            }
            );
            m_ptrCape_Front.SetNativeSize();
            m_ptrCape_Front.enabled = true;
        }

        if (m_SavingData.TopBack.ToString() != "NULL")
        {
            m_ptrTopBack.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.TopBack;
            }
            );
            m_ptrTopBack.SetNativeSize();
            m_ptrTopBack.enabled = true;

            m_ptrTopFront.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.TopFront;
            }
            );
            m_ptrTopFront.SetNativeSize();
            m_ptrTopFront.enabled = true;
        }

        if (m_SavingData.Leggin.ToString() != "NULL")
        {
            m_ptrLeggin.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.Leggin;
            }
            );
            m_ptrLeggin.SetNativeSize();
            m_ptrLeggin.enabled = true;
        }

        if (m_SavingData.Shoe.ToString() != "NULL")
        {
            // Shoe names are stored with their "_0" suffix already, because the saved value is the
            // sprite name, so no suffix is added when looking them up.
            m_ptrShoe.sprite = MultipleImageItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.Shoe;
            }
            );
            m_ptrShoe.SetNativeSize();
            m_ptrShoe.enabled = true;
        }

        if (m_SavingData.Skirt.ToString() != "NULL")
        {
            m_ptrSkirt.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.Skirt;
            }
            );
            m_ptrSkirt.SetNativeSize();
            m_ptrSkirt.enabled = true;

        }

        if (m_SavingData.Neck.ToString() != "NULL")
        {
            m_ptrNeck.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.Neck;
            }
            );
            m_ptrNeck.SetNativeSize();
            m_ptrNeck.enabled = true;
        }

        if (m_SavingData.Bag.ToString() != "NULL")
        {
            m_ptrBag.sprite = DressUpItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.Bag;
            }
            );
            m_ptrBag.SetNativeSize();
            m_ptrBag.enabled = true;
        }

        if (m_SavingData.Hat.ToString() != "NULL")
        {
            m_ptrHat.sprite = MultipleImageItems.Find(delegate (Sprite pData)
            {
                return pData.name == m_SavingData.Hat;
            }
            );
            m_ptrHat.SetNativeSize();
            m_ptrHat.enabled = true;
        }
    }
    /// <summary>
    /// Puts the fixed default dress for a known character on both dress layers and shows them.
    /// Unknown names change nothing. PlaceItem calls it whenever removing a piece would otherwise
    /// leave the doll without a top, skirt or dress.
    /// </summary>
    public void EnableDefaultDress(string name)
    {
        switch (name)
        {
            case "APPLE":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    // Unlike the other lookups, this one lowercases the sprite name, so "Dress7_F"
                    // would match as well as "dress7_f".
                    return pData.name.ToLower() == "dress7_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress7_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "BRIAR":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress17_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress17_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "CEDAR":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress15_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress15_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "RAVEN":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress16_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress16_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "MADDIE":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress14_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress14_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "CERSIE":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress5_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress5_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "CUPID":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress6_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress6_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            case "BLONDIE":
                m_ptrDressFront.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress8_f";
                }
                );
                m_ptrDressFront.SetNativeSize();
                m_ptrDressFront.enabled = true;

                m_ptrDressBack.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name.ToLower() == "dress8_b";
                }
                );
                m_ptrDressBack.SetNativeSize();
                m_ptrDressBack.enabled = true;
                break;

            default:
                break;
        }
        
    }

    /// <summary>
    /// Resets the saved outfit for the named character, not the one on screen, marking every slot
    /// except hair and dress as "NULL" and writing the file. The visible layers do not change; the
    /// cleared outfit shows the next time CustomiseDoll loads this character.
    /// </summary>
    public void ResetCharacter(string name)
    {
        m_SavingData = DollDressSavingDataCollection.m_pszData.Find(delegate (DollDressSavingData pData)
        {
            return pData.DollName == name;
        }
        );

        if (DollDressSavingDataCollection.m_pszData != null)
        {
            // Hair and dress slots are left as saved, so the character keeps a hairstyle and a
            // body outfit after the reset.
            m_SavingData.Leggin = "NULL";
            m_SavingData.Skirt = "NULL";

            m_SavingData.TopBack = "NULL";
            m_SavingData.TopFront = "NULL";

            m_SavingData.Shoe = "NULL";
            m_SavingData.Neck = "NULL";
            m_SavingData.Bag = "NULL";

            m_SavingData.CapeBack = "NULL";
            m_SavingData.CapeFront = "NULL";
            m_SavingData.Hat = "NULL";

            // Saved only inside the null check, unlike SaveAvatarFashion, which writes the file
            // regardless.
            m_Collection.SaveToFile(Application.persistentDataPath + "/DollDressSavingData.JSON");
        }
    }

    /// <summary>
    /// Puts the fixed default hairstyle for a known character on both hair layers and shows them;
    /// unknown names change nothing. Nothing in this class calls it.
    /// </summary>
    public void EnableDefaultHair(string name)
    {
        switch (name)
        {
            case "APPLE":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    // Matched case-sensitively, unlike EnableDefaultDress, so the sprite must be
                    // named exactly "hair13_b".
                    return pData.name == "hair13_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair13_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "BRIAR":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair3_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair3_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "CEDAR":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair18_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair18_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "RAVEN":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair14_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair14_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "MADDIE":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair9_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair9_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "CERSIE":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair36_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair36_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "CUPID":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair33_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair33_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            case "BLONDIE":
                m_ptrHair_Back.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair35_b";
                }
                );
                m_ptrHair_Back.SetNativeSize();
                m_ptrHair_Back.enabled = true;

                m_ptrHair_Front.sprite = DressUpItems.Find(delegate (Sprite pData)
                {
                    return pData.name == "hair35_f";
                }
                );
                m_ptrHair_Front.SetNativeSize();
                m_ptrHair_Front.enabled = true;
                break;

            default:
                break;
        }

    }
}
