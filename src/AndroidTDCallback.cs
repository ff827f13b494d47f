/*
 * Lets Java call C# through the TDCallback interface, forwarding success and error to whichever
 * delegates were given.
 */
using UnityEngine;


public class AndroidTDCallback : AndroidJavaProxy
{
	private OnSuccess cbOnSuccess;
	private OnError cbOnError;
	
	public AndroidTDCallback(string label, OnSuccess onSuccess, OnError onError) : base("com.treasuredata.android.TDCallback")
	{
		cbOnSuccess = onSuccess;
		cbOnError = onError;
	}
	
	private void onSuccess()
	{
		if (cbOnSuccess != null)
		{
			cbOnSuccess();
		}
	}
	
	private void onError(string errorCode, AndroidJavaObject ex)
	{
		if (cbOnError != null)
		{
			// Only the Java exception's getMessage() text reaches the handler.
			cbOnError(errorCode, ex.Call<string>("getMessage"));
		}
	}
}
