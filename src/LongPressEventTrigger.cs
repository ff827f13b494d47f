/*
 * Invokes OnLongPress once when a pointer stays down on this UI element longer than the threshold.
 * Pointer down records the start time, and Update polls the elapsed time each frame; releasing or
 * leaving the element cancels the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
    public float                m_fDurationThreshold    = 1.5f;
    public UnityEvent           OnLongPress             = new UnityEvent();

    private bool                m_bIsPointerDown        = false;
    private bool                m_bLongPressTriggered   = false;
    private float               m_fTimePressStarted;
    
    void Update()
    {
        if (this.m_bIsPointerDown && !this.m_bLongPressTriggered)
        {
            // The test is strictly greater: a press at 10.0 s fires on the first frame after 11.5
            // s.
            if (Time.time - m_fTimePressStarted > m_fDurationThreshold)
            {
                this.m_bLongPressTriggered = true;
                this.OnLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.m_fTimePressStarted = Time.time;
        this.m_bIsPointerDown = true;
        // Clearing this lets each new press fire once.
        this.m_bLongPressTriggered = false;
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.m_bIsPointerDown = false;
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.m_bIsPointerDown = false;
        
    }
    
}
