/*
 * Carries one download request through NetConnection: the URL and callback go in, and the
 * coroutine fills error, result, resultBytes or resultTexture, then sets state to COMPLETE so
 * Update can dispatch it.
 */
using UnityEngine;

public class NetJob 
{
	public delegate void ResultHandler(bool success, string result, byte[] resultsBytes, string callbackText);
	public delegate void ResultTextureHandler(bool success, Texture2D resultTexture, string callbackText);

	//Job state
	public enum State {LOADING, COMPLETE};

	//Job properties
	public string url = string.Empty;
	/// <summary>
	/// Held as a plain Delegate so it can be either handler type; downloadingTexture decides which
	/// one it is cast to.
	/// </summary>
	public System.Delegate callbackFunction;
	
	//Return values
	public string result = string.Empty;
	public byte[] resultBytes;
	public Texture2D resultTexture;
	public string callbackText = string.Empty;
	public State state = State.LOADING;
	
	public bool error = false;
	public bool downloadingTexture = false;

	public NetJob (string url, System.Delegate callbackFunction)
	{
		this.url	        = url;
		this.callbackFunction = callbackFunction;
	}
	
	public NetJob (string url, System.Delegate callbackFunction, string callbackText)
	{
		this.url	        = url;
		this.callbackFunction = callbackFunction;
		this.callbackText   = callbackText;
	}
}
