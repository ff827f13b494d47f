/*
 * Runs a book animation as a chain of Animator triggers. A click hides the idle book, disables the
 * button and starts stage one. Each end handler swaps which book objects are visible and sets the
 * next trigger, forward through four stages. StopWings then starts the reverse stages three, two
 * and one. OnAnimOneRevEnd brings back the idle book and the button. Start must run first, since
 * it captures the parent button and its "BookIdle" child.
 */
using UnityEngine;

public class BooksClick : MonoBehaviour {

		private GameObject m_ptrButton;
		private GameObject m_ptrMovingBook;
		private GameObject m_ptrFlyingBook;
		private GameObject m_ptrWings;
		
		public GameObject book;
		public GameObject bookA;
		public GameObject bookB1;
		public GameObject bookB2;
		public GameObject bookParticleC;
		
		public GameObject book_R;
		public GameObject bookA_R;
		public GameObject bookB1_R;
		public GameObject bookB2_R;
		
		void Start () 
		{
				m_ptrButton				= transform.parent.gameObject;
				m_ptrMovingBook			= transform.parent.FindChild("BookIdle").gameObject;
				m_ptrFlyingBook			= gameObject;
				// m_ptrWings is the same object as bookParticleC. StartWings and StopWings
				// therefore drive the particle system on the object that OnAnimThreeEnd activates
				// and StopWings deactivates.
				m_ptrWings				= bookParticleC;
				m_ptrMovingBook.SetActive(true);
		}
		
		public void OnClickBook()
		{
				book.SetActive (true);
				m_ptrMovingBook.SetActive (false);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartBookFly");
				
                // The button stays disabled for the whole sequence, so further taps cannot restart
                // it. Only OnAnimOneRevEnd enables it again.
                m_ptrButton.GetComponent<UnityEngine.UI.Button>().enabled = false;
		}
		
		public void OnAnimOneEnd()
		{
				bookA.SetActive	(true);
				book.SetActive	(false);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartTwo");
		}
		
		public void OnAnimTwoEnd()
		{
				bookB1.SetActive(true);
				bookB2.SetActive(true);
				bookA.SetActive (false);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartThree");
		}
		
		public void OnAnimThreeEnd()
		{
				bookParticleC.SetActive (true);
				bookB1.SetActive		(false);
				bookB2.SetActive		(false);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartFour");
		}
		
		public void StartWings()
		{
				m_ptrWings.GetComponent<ParticleSystem>().Play();
		}
		
		public void StopWings()
		{
				m_ptrWings.GetComponent<ParticleSystem>().Stop();
				
				bookB1_R.SetActive			(true);
				bookB2_R.SetActive			(true);
				bookParticleC.SetActive		(false);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartThreeRev");
		}
		
		public void OnAnimThreeRevEnd()
		{
				bookB1_R.SetActive	(false);
				bookB2_R.SetActive	(false);
				bookA_R.SetActive	(true);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartTwoRev");
		}
		
		public void OnAnimTwoRevEnd()
		{
				bookA_R.SetActive	(false);
				book_R.SetActive	(true);
				m_ptrFlyingBook.GetComponent<Animator>().SetTrigger("t_StartOneRev");
		}
		
		public void OnAnimOneRevEnd()
		{
				book_R.SetActive			(false);
				m_ptrMovingBook.SetActive	(true);
				
		  m_ptrButton.GetComponent<UnityEngine.UI.Button>().enabled = true;
		  
				// The key is set before the award. The 3 charms are therefore granted once per
				// PlayerPrefs store, and later runs of the sequence award nothing.
				if(!PlayerPrefs.HasKey("FirstClick"))
				{
						PlayerPrefs.SetInt("FirstClick", 1);
						GameEconomyManager.Instance.AddCharms( 3, Application.loadedLevelName, "hub_book" );
				}
		}
}
