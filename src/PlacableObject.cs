using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Draggable sticker or character placed on the scene; a long press shows its child "Delete" button
/// and the delete button tap destroys it.
/// </summary>
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(LongPressEventTrigger))]
public class PlacableObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Variables
    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;                  //!<Reference to the drag plane

    /// <summary>
    /// Static and shared by every placed object, so the scene panel can tell in Update that some
    /// object is being dragged and skip its swipe handling.
    /// </summary>
    public static bool m_bIsDragged = false;                //!<Returns true if the object is being dragged
    private bool m_bCanShowDelete;                          //!<Checks if we can show the delete button
    private Transform m_ptrDeleteButton;                    //!<Reference to the delete button
    private float m_iTimeCounter;                           //!<Counter for long press event
    /// <summary>
    /// Static so that only the first tap after any delete button was shown plays the tap sound,
    /// whichever object shows it.
    /// </summary>
    private static bool m_bOneDeleteShown = false;          //!<Checks if one delete has been shown
    #endregion Variables

    #region Main Functions
    /*!***********************************************************************
        \brief
           Load functions of this class
     *************************************************************************/
    void Start()
    {
        // Every placed object needs a child named "Delete"; the scene panel adds one when the
        // prefab lacks it, otherwise this lookup is null and the next line throws.
        m_ptrDeleteButton = transform.FindChild("Delete");
        m_bIsDragged = false;
        m_ptrDeleteButton.gameObject.SetActive(false);
        m_iTimeCounter = 0;
        m_bCanShowDelete = true;
        Vector2 size = transform.GetComponent<RectTransform>().sizeDelta;
        // This object keeps the collider size set on its prefab; all others get a collider
        // matching their rect so mouse clicks hit the whole image.
        if (name != "EPIC2_ch_4")
        {
            GetComponent<BoxCollider>().size = new Vector3(size.x, size.y, 100);
        }
    }

    /*!***********************************************************************
      \brief
         Override OnBeginDrag function.
         Triggers when the drag begins.

      \param [in] eventData
         The event data associated with pointer events.
     *************************************************************************/
    public void OnBeginDrag( PointerEventData eventData )
    {
        SoundManager.Instance.PlayClip("Sound/MAS_SFX/hold to drag", 1.0f, false);
        m_bIsDragged = true;
        // Disables the scene panel during the drag so its Update does not treat the drag as a
        // background swipe; re-enabled in OnEndDrag.
        Helper.FindInParents<ScenePanelActions>(gameObject).enabled = false;

        Canvas rootCanvas = Helper.FindInParents<Canvas>(gameObject);
        if (rootCanvas == null)
            return;

        m_DraggingIcon = gameObject;
        // Last sibling draws on top of the other placed objects while dragging.
        m_DraggingIcon.transform.SetAsLastSibling();
        
        // Temporary group so raycasts pass through the dragged object and pointerEnter reports
        // what lies under it; removed in OnEndDrag.
        var canvasGroup = m_DraggingIcon.AddComponent<CanvasGroup>();
        canvasGroup.blocksRaycasts = false;
       

        SetDraggedPosition(eventData);
    }

    /*!***********************************************************************
      \brief
        Override OnDrag function.
        Triggers when the mouse drags.

     \param [in] data
        The event data associated with pointer events.
    *************************************************************************/
    public void OnDrag( PointerEventData data )
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    /*!***********************************************************************
      \brief
         Moves the dragged object to the pointer position within the allowed area.

      \param [in] data
         The event data associated with pointer events.
    *************************************************************************/
    private void SetDraggedPosition( PointerEventData data )
    {
        // Uses the rect under the pointer as the drag plane when there is one, otherwise keeps the
        // last plane.
        if (data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
             m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        RectTransform icon = m_DraggingIcon.GetComponent<RectTransform>();

        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            Vector3 localPos = this.transform.parent.InverseTransformPoint(globalMousePos);
            // Bounds are in the parent's local space; positions outside them are ignored, so the
            // object stops at the edge instead of jumping. This object is kept to a narrower,
            // lower band, for example a local y of 0 is rejected for it but allowed for the rest.
            if (this.name == "FAIREST_ob_3")
            {
                if (localPos.x >= -610.0f && localPos.x <= 620 && localPos.y >= -320 && localPos.y <= -40)
                    icon.position = new Vector3(globalMousePos.x, globalMousePos.y, icon.position.z);
            }
            else
            {
                if (localPos.x >= -750.0f && localPos.x <= 750 && localPos.y >= -450 && localPos.y <= 450)
                    icon.position = new Vector3(globalMousePos.x, globalMousePos.y, icon.position.z);
            }
        }
    }
     /*!***********************************************************************
      \brief
        Override OnEndDrag function.
        Triggers when the mouse stops dragging.

     \param [in] eventData
        The event data associated with pointer events
    *************************************************************************/
    public void OnEndDrag( PointerEventData eventData )
    {
        Helper.FindInParents<ScenePanelActions>(gameObject).enabled = true;

        if (GetComponent<CanvasGroup>())
            Destroy(GetComponent<CanvasGroup>());
        m_bIsDragged = false;

    }
    #endregion Main Functions


    #region Delete Object Functions
    /*!***********************************************************************
      \brief
         Checks if user has done a long press and we can show the delete button.
    *************************************************************************/
    public void EnableDelete()
    {
        // Only one show per long press; m_bCanShowDelete is set true again on mouse down or
        // release.
        if (m_bCanShowDelete && !m_bIsDragged)
        {
            this.transform.SetAsLastSibling();
            m_ptrDeleteButton.gameObject.SetActive(true);
            SoundManager.Instance.PlayClip("Sound/MAS_SFX/delete X pop up", 1.0f, false);
            m_bCanShowDelete = false;
            m_bOneDeleteShown = true;
        }
    }

    /// <summary>
    /// Any click on this object hides its own delete button.
    /// </summary>
    private void OnMouseDown()
    {
        DisableDelete();
    }

    /*!***********************************************************************
      \brief
         Disables the delete button when touch if performed outside.
    *************************************************************************/
    public void DisableDelete()
    {
        m_ptrDeleteButton.gameObject.SetActive(false);
        m_bCanShowDelete = true;
        m_iTimeCounter = 0;
        // The tap sound is skipped while the scene change confirmation is open.
        if (!transform.root.FindChild("Confirmation").gameObject.activeInHierarchy)
        {
            if(m_bOneDeleteShown)
            {
                SoundManager.Instance.PlayClip("Sound/MAS_SFX/tap on object", 1.0f, false);
                m_bOneDeleteShown = false;
            }
        }
    }

    private void OnMouseUpAsButton()
    {
       
        m_bCanShowDelete = true;
        m_iTimeCounter = 0;

    }

    /*!***********************************************************************
      \brief
         Deletes the object.
    *************************************************************************/
    public void OnClickDelete()
    {
        SoundManager.Instance.PlayClip("Sound/MAS_SFX/delete object", 1.0f, false);
        Destroy(this.gameObject);
        // Frees textures left unreferenced by the destroyed object.
        Resources.UnloadUnusedAssets();
    }
    #endregion Delete Object Functions
}
