/*
 * Plays movieTexture with its sound through the object's AudioSource and draws it at the top left
 * with OnGUI, fitted to the main camera. Whenever the movie is ready but neither playing nor
 * paused, Update resizes and restarts picture and sound together.
 */
using UnityEngine;



public class VideoPlayer : MonoBehaviour 
{
	public MovieTexture movieTexture;
	
	bool movieStarted;
	bool paused;
	float width = 160.0f;
	float height = 100.0f;
	float xMin = 10.0f;
	float yMin = 10.0f;	 
	
	void Update (){
		if(!paused && !movieTexture.isPlaying && movieTexture.isReadyToPlay){
			SetupVideoSize();
			//set audio		
			this.audio.clip= movieTexture.audioClip;
			this.audio.minDistance = 100.0f;
			movieTexture.Stop();
			movieTexture.Play();
			this.audio.Stop();
			this.audio.Play();
			
			movieStarted= true;
		}
	}



	 void OnGUI(){
		if(movieTexture.isPlaying){
			GUI.DrawTexture( new Rect( xMin, yMin, width, height ), movieTexture );
		}
	}

	/// <summary>
	/// A 1920x1080 movie on a 1280x720 view gives aspect 1.78; width becomes 1280 and height
	/// 1280/1.78 = 720, so the height check then changes nothing.
	/// </summary>
	void SetupVideoSize(){
		width = movieTexture.width;
		height = movieTexture.height;
		float aspectRatio = width/height;
		//if video is wider than the camera draw surface, it gets shrunk
		if(Camera.main.pixelWidth < width){
			width = Camera.main.pixelWidth;
			height = width/aspectRatio;
		}
		//if taller than the camera draw surface, it gets shrunk
		if(Camera.main.pixelHeight < height){
			height = Camera.main.pixelHeight;
			width = height*aspectRatio;
		}
	}
	
	
	public void Pause()
	{
		if(movieTexture)
		{
			movieTexture.Pause ();
			this.audio.Pause ();
			paused = true;
		}
	}
	
	public void Resume()
	{
		if(movieTexture)
		{
			movieTexture.Play ();
			this.audio.Play ();
			paused = false;
		}
	}


}
