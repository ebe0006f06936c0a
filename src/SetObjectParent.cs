/*
 * Reparents this object under newParent in Awake, optionally zeroing its local position;
 * doParentChange false skips both.
 */
using UnityEngine;

public class SetObjectParent : MonoBehaviour
{
	public Transform newParent;
	public bool resetLocalPosition;
	
	public bool doParentChange = true;
	
	void Awake()
	{
		if(!doParentChange)
			return;

		transform.parent = newParent;

		if(resetLocalPosition)
			transform.localPosition = Vector3.zero;
	}
}
