/*
 * Counts play time in whole seconds, shows it as mm:ss and keeps the same text for GetCurrentTime;
 * pausing only stops the counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjTimer : MonoBehaviour
{
	public Text _timerLbl;

	float timerVar;

	int timeCounter;
	bool _isPaused;

	string FormattedTime = "00:00";

	void FixedUpdate()
	{
		if (_isPaused)
		{
			return;
		}

		// Inside FixedUpdate, deltaTime returns the fixed timestep.
		timerVar += Time.deltaTime;

		// Counts whole seconds; the leftover fraction is carried into the next second.
		if (timerVar > 1f)
		{
			timerVar -= 1f;
			timeCounter++;
			string mins = (timeCounter / 60).ToString ("00");
			string secs = (timeCounter % 60).ToString ("00");
			_timerLbl.text = mins + ":" + secs;
			FormattedTime = mins + ":" + secs;
			// After showing 10:00 the counter wraps to 0, so the next label is 00:01.
			if (timeCounter >= 600) 
			{
				timeCounter = 0;
			}
		}
	}

	public void ResetTimer()
	{
		// Starting at 1 makes the first tick cross the threshold and show 00:01 at once.
		timerVar = 1f;
		timeCounter = 0;
		_isPaused = false;
	}

	public void PauseTimer()
	{
		_isPaused = true;
	}

	public void ResumeTimer()
	{
		_isPaused = false;
	}

	public string GetCurrentTime()
	{
		return FormattedTime;
	}
}
