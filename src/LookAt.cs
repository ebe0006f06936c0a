/*
 * Turns this object once at start to face the target, keeping level when setYToZero is set.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	public Transform target;
	public bool setYToZero = true;
	
	private void Start()
	{
		Vector3 position = target.position;
		if (setYToZero)
		{
			position.y = base.transform.position.y;
		}
		base.transform.LookAt(position);
	}
}
