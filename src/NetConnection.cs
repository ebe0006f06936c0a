using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs WWW downloads as coroutines and delivers their results to callbacks from Update.
/// </summary>
public class NetConnection : MonoBehaviour 
{
    public enum State
    {
        CONNECTING,
        CONNECTED,
        FAILED
    }

	public string connectionTestURL = "http://google.com";
	public int numConnectionRetries = 2;
	public float timeUntilConnectionTest = 0.0f;
	private float tryConnectInSecs = 45.0f;
	private NetConnection.State state;
	private int connectionRetries = 0;

	private List<NetJob> jobs = new List<NetJob>();
	private int numJobsRunning = 0;

	private object returnedString;
	public object responder;
	
	private static NetConnection _singleton = null;
	public static NetConnection Instance
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = FindObjectOfType(typeof(NetConnection))  as NetConnection;
		    }
			
			return _singleton;
		}
	}
	
	void Awake()
	{
	    // The instance that awoke last becomes the singleton; Instance only searches the scene
	    // when none has.
	    _singleton = this;	
	}

	void Update()
	{
		for(int i = 0; i < jobs.Count; i++)
		{
			//We've completed the job. 
			//The main thread can now read the job's status, and send any results to an callback function
			NetJob job = jobs[i];
			if(job.state == NetJob.State.COMPLETE)
			{
				//We are on the main thread, so we can send anything to anyone and they can set GameObjects and DisplayObjects to control the visuals.
				if(job.callbackFunction != null)
				{
					if (!job.downloadingTexture)
					{
						// The stored delegate's type must match downloadingTexture, or the cast
						// gives null and the call throws.
						NetJob.ResultHandler callback = job.callbackFunction as NetJob.ResultHandler;
						callback(!job.error, job.result, job.resultBytes, job.callbackText);
					}
					else
					{
						NetJob.ResultTextureHandler callback = job.callbackFunction as NetJob.ResultTextureHandler;
						callback(!job.error, job.resultTexture, job.callbackText);
					}
				}
				
				//And lastly because we are passing around the the job, explicitly remove it.
				//Leaving it here in the List of jobs, will cause problems when we are testing if we can send immediately, We won't be able too.
				jobs.Remove(job);
				// Steps back so the job that moved into the removed slot is not skipped.
				i--;
			}		
		}
	}
	
	void TestConnection(bool success, string resultText, byte[] resultBytes, string callbackText)
	{
		if(!success)																//We didn't connect!
		{
			state = NetConnection.State.CONNECTING;
			connectionRetries++;													//Check how many times we've tried
			// With numConnectionRetries at 2, a third failure ends in FAILED.
			if(connectionRetries <= numConnectionRetries)							//And if we're within our limit
			{
				LoadURL(connectionTestURL, TestConnection);
			}
			else
			{																		//Else no connection, go to FAILED state.
				state = NetConnection.State.FAILED;
				connectionRetries = 0;
				// tryConnectInSecs is set here but not read anywhere in this class.
				tryConnectInSecs = timeUntilConnectionTest;
			}
		}
		else																		//if it succeeded, we're in ready, CONNECTED state
		{
			state = NetConnection.State.CONNECTED;
		}
	}
	
	public void LoadURL(string url)
	{
		LoadURL (url, null, string.Empty);
	}

	public void LoadURL(string url, NetJob.ResultHandler resultHandlerCallback)
	{
		LoadURL (url, resultHandlerCallback, string.Empty);
	}

	public void LoadURL(string url, NetJob.ResultHandler resultHandlerCallback, string callbackText)
	{
		NetJob job = new NetJob(url, resultHandlerCallback, callbackText);
		jobs.Add(job);

		StartCoroutine(StartJob(job));
	}
	
	//This a specialized method for displaying an image retrieved from the NetWeb
	public void LoadTexture(string url, NetJob.ResultTextureHandler resultHandlerCallback, string callbackText)
	{
		NetJob job = new NetJob(url, resultHandlerCallback, callbackText);
		job.downloadingTexture = true;
		jobs.Add(job);

		//Assign the job to the delegate
		StartCoroutine(StartJob(job));		
	}

	private IEnumerator StartJob(NetJob job)
	{
		numJobsRunning++;

		//Get the job
		WWW www = new WWW(job.url);

		//Send the options and WWW object up to the thread.
		yield return www;

		// On error the message goes into result, so the callback's text holds the error, not the
		// body.
		if (www.error != null)
		{
			job.error = true;
			job.result = www.error;
		}
		else
		{
			job.error = false;
			if(job.downloadingTexture)
			{
				job.resultTexture = www.textureNonReadable;
			}
			else
			{
				job.result = www.text;
				job.resultBytes = www.bytes;
			}
		}

		job.state = NetJob.State.COMPLETE;
	}

	
	//A generic test callback
	public void PrintWWWText(bool success, string resultText, string callbackText)
	{
		if(success)
		{
			Debug.Log (resultText);
		}
		else
		{
			Debug.Log("WWW Error: " + resultText);
		}
	}
	
	private void CallURLFlash(string url)
	{
		//Not supported
	}
	
	private void URLDownloadComplete(object o)
	{
		//Not supported
	}
	
	private void SetResponder(object o)
	{
		//Not supported
	}
	
	public void CallFlashFunction(string function, string parameter)
	{
        //Not supported
	}
}
