/*
 * Clears stored poll votes, then raises the bulletin navigation event with the poll activity.
 */
using UnityEngine;

public class PollTest : MonoBehaviour
{
    public void OpenPoll()
    {
        PollAPI.Instance.HardDeleteVotes();
        EventHandler.TriggerEvent( EEventID.EVENT_NAVIAGTE_FROM_BULLETIN, EActivityType.EPoll);
    }
}
