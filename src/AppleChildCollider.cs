/*
 * Breaks this object on its first hard enough collision: it hides its renderers and collider,
 * spawns a rotated chunk prefab and any extra prefabs at its spot, forwards the collision to a
 * parent object and can broadcast a named message. The hasHit flag keeps the break from running
 * twice.
 */
using UnityEngine;

public class AppleChildCollider : MonoBehaviour {
	public GameObject appleChunks;
	public GameObject parentObject;
	public float velocityRequirement;
	public Vector3 chunkObjectRotation = new Vector3(90,0,0);
	bool hasHit;
	public GameObject[] createOnBreak;
	public string sendMessageOnBreak = string.Empty;

	void  OnCollisionEnter ( Collision collisionInfo  ){
		// A requirement of zero or less turns the speed check off. With a requirement of 5, a hit
		// at relative speed 3 returns before hasHit is set, so a later, faster hit can still break
		// the object.
		if((velocityRequirement > 0) && (collisionInfo.relativeVelocity.magnitude < velocityRequirement))
		{
			return;
		}
		if(hasHit)
		{
			return;
		}
		hasHit = true;
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
		collider.enabled = false;
		GameObject newChunks = (GameObject)Instantiate(appleChunks);
		newChunks.transform.position = transform.position;
		newChunks.transform.rotation = transform.rotation;
		newChunks.transform.Rotate(chunkObjectRotation);
		for (int i = 0; i < createOnBreak.Length; i++)
		{
			Instantiate(createOnBreak[i],transform.position,Quaternion.identity);
		}
		if(parentObject)
		{
			parentObject.SendMessage("OnCollisionEnter", collisionInfo);
		}
		if(sendMessageOnBreak != string.Empty)
		{
			MessageManager.SendMessage(sendMessageOnBreak);
		}
	}
}
