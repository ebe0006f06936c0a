/*
 * Static entry points spawn effects through the most recently enabled instance. Explosions are
 * host-only network objects with a random prefab, created after an optional coroutine delay. Hit
 * text is instantiated locally and faces along the camera's forward direction.
 */
using UnityEngine;
using System.Collections;

public class ObjectManager : MonoBehaviour
{
	public GameObject[] explosion;
	public GameObject targetHitText;
	
	private static ObjectManager objectManager;
	
	void OnEnable ()
	{
		objectManager = this;
	}
	
	public static void CreateExplosion (Vector3 position, float delay)
	{
		// Non-hosts return without doing anything, so only the host creates explosions.
		if (!TNManager.isHosting)
		{
			return;
		}
		objectManager.StartCoroutine(objectManager.DoCreateExplosion(position, delay));
	}
	
	private IEnumerator DoCreateExplosion (Vector3 position, float delay)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		TNManager.Create(objectManager.explosion[Random.Range(0, objectManager.explosion.Length)], position, Quaternion.identity);
	}
	
	public static void CreateTargetHitText (Vector3 position, string text)
	{
		objectManager.DoCreateTargetHitText(position, text);
	}
	
	public void DoCreateTargetHitText (Vector3 position, string text)
	{
		Quaternion rotation = Quaternion.LookRotation(CameraManager.CameraBase.forward, Vector3.up);
		GameObject txtObj = (GameObject)Instantiate(targetHitText, position, rotation);
		TextMeshText txtMesh = txtObj.GetComponent<TextMeshText>();
		txtMesh.SetText(text);
	}
}
