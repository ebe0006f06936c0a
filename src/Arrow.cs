using UnityEngine;

/// <summary>
/// Arrow.
/// Primary script for controlling the arrow.
/// </summary>
public class Arrow : MonoBehaviour
{
	private Archer parentArcher;
	public GameObject rendererObject;
	private bool fired;
	public AudioSource flyAudio;
	public AudioSource impactAudio;
	public GameObject impactAudioObject;
	private bool hitSomething;
	
	public Vector3 centerOfMass = Vector3.zero;
	private Vector3 previousVelocity;
	private Vector3 previousPosition;
	public float arrowLength = 0.6f;
	public float minArrowPenetration = 0.05f;
	public float maxArrowPenetration = 0.3f;
	
	public bool explode;
	
	public GameObject createOnFirstHit;

	// Cached Components
	[System.NonSerialized]
	public Transform 	thisTransform;
	private TrailRenderer trailRenderer;
	private Rigidbody 	thisRigidbody;
	private Collider	thisCollider;

	// Cache things in Awake
	void Awake()
	{
		thisRigidbody = rigidbody;
		// Starts kinematic so the held arrow follows the bow until Fire releases it.
		thisRigidbody.isKinematic = true;
		thisRigidbody.centerOfMass	= centerOfMass;

	}
	
	void OnEnable()
	{
		// Cache these here in the hope that it forces Unity to cache these Components from this Prefab.
		// If the Scripts cache it in Awake, only the first Instance will be cached. I am hoping that by doing the same
		// 	Caching of this prefab in one place, it forces the other things to run faster.
		thisTransform	= transform;
		thisRigidbody	= rigidbody;
		trailRenderer 	= GetComponentInChildren<TrailRenderer>();
		trailRenderer.enabled = false;
		thisCollider	= GetComponentInChildren<Collider>();
		// A held arrow is a trigger so it does not collide with the archer; Fire turns it solid.
		thisCollider.isTrigger = true;
	}
	
	
	// Update is called once per frame
	void Update () {
		if (fired && !hitSomething)
		{
			// Only checks x, so an arrow moving purely vertically or along z keeps its last
			// rotation.
			if (thisRigidbody.velocity.x != 0)
			{
				thisTransform.rotation = Quaternion.LookRotation(thisRigidbody.velocity.normalized);
			}
		}
		
	}
	
	void LateUpdate()
	{
		// Stored after physics so OnCollisionEnter can use the pre-impact velocity, which contact
		// resolution has already changed.
		previousPosition = thisRigidbody.position;
		previousVelocity = thisRigidbody.velocity;
	}

	public void AttachArrowToArcher(Transform attachPoint, Archer parentArcher)
	{
		this.parentArcher = parentArcher;
		thisTransform.parent = attachPoint;
		thisTransform.localPosition = Vector3.zero;
		thisTransform.localRotation = Quaternion.identity;
		
		if (parentArcher.owned)
		{
			rendererObject.layer = LayerMask.NameToLayer("CloseCamera");
		}
		else
		{
			rendererObject.layer = LayerMask.NameToLayer("Default");
		}
	}
	
	// changes the colour of the trail
	public void SetTrailColour(Color newColour, float alpha)
	{
		for (int i = 0; i < trailRenderer.materials.Length; i++)
		{
			Color selectedColour = new Color(newColour.r, newColour.g, newColour.b, alpha);
			trailRenderer.materials[i].SetColor("_TintColor", selectedColour);
		}
	}

	public void Fire(Vector3 position, Vector3 direction, float power)
	{
		fired = true;
		
		thisCollider.isTrigger = false;
		
		thisTransform.parent = null;
		thisRigidbody.isKinematic = false;		
		trailRenderer.enabled = true;
		
		thisTransform.position = position;
		thisTransform.LookAt(position + direction);
		
		thisRigidbody.position = position;
		thisRigidbody.rotation = thisTransform.rotation;
		
		// Raises very weak shots, e.g. 0.05 becomes 0.15, so a released arrow always leaves the
		// bow.
		if (power < 0.1f)
		{
			power += 0.1f;
		}

		thisRigidbody.velocity = direction * power;
		
		flyAudio.Play();
		
		rendererObject.layer = LayerMask.NameToLayer("Default");
	}
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		thisRigidbody.isKinematic = true;
		trailRenderer.enabled = false;
		thisCollider.enabled = false;
		
		flyAudio.Stop();
		
		// initialize variables
		Vector3 hitPoint = Vector3.zero;
		GameObject hitObject = null;
		float closestPointDistance = float.MaxValue; // initialise this to largest value

		// if there are more than one collision points, get the closest collision point to previous position + negative velocity (in case the main collider is within another one)
		if (collisionInfo.contacts.Length > 0)
		{
			for (int i = 0; i < collisionInfo.contacts.Length; i++)			
			{
				Vector3 currentHitPoint = collisionInfo.contacts[i].point;
				// Picks the contact nearest one velocity-step behind the last position, i.e. the
				// entry side, so an arrow inside another collider sticks where it came in.
				float distanceFromLastPosition = Vector3.SqrMagnitude(currentHitPoint - (previousPosition - previousVelocity));
				if (distanceFromLastPosition < closestPointDistance)
				{
					closestPointDistance = distanceFromLastPosition;
					hitObject = collisionInfo.contacts[i].otherCollider.gameObject;
					hitPoint = currentHitPoint;
				}
			}
		}
		else
		{
			// No contacts: the arrow's tip stands for the hit point.
			hitPoint = thisTransform.TransformPoint(Vector3.forward * arrowLength);
			hitObject = collisionInfo.gameObject;
		}

		Vector3 flightDirection = previousVelocity.normalized;
		thisTransform.parent = hitObject.transform;
		
		Vector3 localHitPoint;

		ArrowHitAdjuster hitAdjuster = hitObject.GetComponent<ArrowHitAdjuster>();
		RoundTarget roundTarget = hitObject.GetComponent<RoundTarget>();
		AppleChildCollider appleChild = hitObject.GetComponent<AppleChildCollider>();

		if (hitAdjuster != null)
		{
			// Uses last frame's matrix for moving targets, so the hit is placed where the surface
			// was when the arrow struck.
			localHitPoint = hitAdjuster.previousMatrix.MultiplyPoint3x4(hitPoint);
		}
		else
		{
			localHitPoint = hitObject.transform.InverseTransformPoint(hitPoint);
		}

		if (roundTarget)
		{
			roundTarget.ArrowHit(localHitPoint);
		}
		
		// fix for apple slices
		if (hitObject.layer == LayerMask.NameToLayer("AppleChunks"))
		{
			FixedJoint hitFixedJoint = hitObject.GetComponent<FixedJoint>();
			if (hitFixedJoint)
			{
				Destroy(hitFixedJoint);
			}
		}
		
		Vector3 worldHitPoint = hitObject.transform.TransformPoint(localHitPoint);
		// Backs the arrow off along its flight path by length minus a random penetration, e.g. 0.6
		// − 0.2 leaves 0.4 m behind the hit point.
		thisTransform.position = worldHitPoint - flightDirection * (arrowLength - Random.Range(minArrowPenetration, maxArrowPenetration));
		
		if (flightDirection != Vector3.zero)
		{
			thisTransform.rotation = Quaternion.LookRotation(flightDirection);	
		}
		// Only the host spawns explosions, so one impact makes a single explosion across all
		// peers.
		if (explode && TNManager.isHosting)
		{
			ObjectManager.CreateExplosion(worldHitPoint, 0.001f);
		}
		
		if (appleChild)
		{
			thisTransform.parent = null;
			thisRigidbody.isKinematic = false;
		}
		
		if (impactAudioObject)
		{
			Instantiate(impactAudioObject, worldHitPoint, Quaternion.identity);
		}
		
		// Checked before hitSomething is set, so this spawns only on the first impact.
		if (!hitSomething && createOnFirstHit)
		{
			Instantiate(createOnFirstHit, worldHitPoint, Quaternion.identity);
		}
		
		hitSomething = true;
		
		if (collisionInfo.gameObject.name == "Terrain")
		{
			Destroy(gameObject);
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color= Color.red;

		Gizmos.DrawCube(transform.TransformPoint(centerOfMass), new Vector3(0.05f,0.05f,0.05f));
		
		Gizmos.color = Color.blue;
		
		Gizmos.DrawCube(transform.TransformPoint(Vector3.forward*arrowLength), new Vector3(0.05f,0.05f,0.05f));
	}


}
