/*
 * Parent of the doll buttons. On Start, and whenever a DollItem asks, ArrangeDolls reloads doll
 * data from the persistent JSON file and pushes each entry to the child with the matching name.
 * DisableSpine and DisableClick switch off visuals or input across the children.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the doll manager logic.
/// </summary>
public class DollManager : MonoBehaviour 
{

	#region Start / Update / Destroy ***** Start / Update / Destroy ***** Start / Update / Destroy ***** Start / Update / Destroy *****

	private void Start()
	{
		ArrangeDolls();
	}

	#endregion *** Start / Update / Destroy ****** Start / Update / Destroy ****** Start / Update / Destroy ****** Start / Update / Destroy

	#region Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions

	/// <summary>
	/// Arranges the dolls.
	/// </summary>
	public void ArrangeDolls()
	{
		DollDataCollection collection = new DollDataCollection();
		// LoadFromFile fills the static DollDataCollection.m_pszData that the loop reads.
		collection.LoadFromFile(Application.persistentDataPath + "/DollData.JSON");

		// Runs once per child and indexes the data by the same i, so there must be at least as
		// many entries as children, and each DollName must match a child's name; entry i goes to
		// the child it names, not to child i.
		for (int i = 0; i < transform.childCount; i++) 
		{
			transform.FindChild(DollDataCollection.m_pszData[i].DollName).GetComponent<DollItem>().Data = DollDataCollection.m_pszData[i];
		}
	}

	/// <summary>
	/// Disables the main dolls' spine animation.
	/// </summary>
	public void DisableSpine()
	{

		// Only APPLE and RAVEN are changed: their first child is hidden and their Image child
		// shown.
		for (int i = 0; i < transform.childCount; i++) 
		{
			if(transform.GetChild(i).name == "APPLE" || transform.GetChild(i).name == "RAVEN")
			{
				transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
				transform.GetChild(i).FindChild("Image").gameObject.SetActive(true);
			}
		}
		
	}
	#endregion *** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** Public Functions ***** 

	/// <summary>
	/// Disables the click.
	/// </summary>
	public void DisableClick()
	{
		// Every child needs its own Button and a Lock child with a Button.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).GetComponent<Button>().enabled = false;
			transform.GetChild(i).FindChild("Lock").GetComponent<Button>().enabled = false;
		}
	}

}
