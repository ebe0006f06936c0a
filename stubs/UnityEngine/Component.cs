// Plain stand-in for the UnityEngine component model: Component, Behaviour, MonoBehaviour and a
// Transform with real parent/child maths (left-handed, degrees, as the engine's API means them).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken, started;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Camera camera { get { return owner.camera; } }
		public Animation animation { get { return owner.animation; } }
		public AudioSource audio { get { return owner.audio; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (awoken && owner != null && !owner.prefab && owner.activeInHierarchy && !destroyed)
					Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		/// <summary>Started by name, so StopCoroutine can stop it by that name.</summary>
		public Coroutine StartCoroutine(string methodName) { return Host.StartCoroutine(this, (IEnumerator)Host.Find(GetType(), methodName).Invoke(this, null), methodName); }
		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
	}

	public enum Space { World = 0, Self = 1 }

	public sealed class Transform : Component, IEnumerable
	{
		Vector3 position0;
		Quaternion rotation0 = Quaternion.identity;
		Vector3 scale0 = Vector3.one;
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return position0; } set { position0 = value; } }
		public Quaternion localRotation { get { return rotation0; } set { rotation0 = value; } }
		public Vector3 localScale { get { return scale0; } set { scale0 = value; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// The world pose is kept, as the engine does.
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				scale0 = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(position0, rotation0, scale0);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return parentTransform == null ? position0 : parentTransform.TransformPoint(position0); }
			set { position0 = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? rotation0 : parentTransform.rotation * rotation0; }
			set { rotation0 = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// The world scale here is the parent's lossyScale times the local scale, axis by axis,
			// with rotation ignored. For example, under a parent scaled (2,1,1), a child with
			// local scale (1,1,1) turned 90° about z gets (2,1,1) here. The engine reads the scale
			// from the world matrix and reports about (1,2,1). The parent setter divides by this
			// same value, so its kept scale differs from the engine's in the same cases.
			get { return parentTransform == null ? scale0 : Vector3.Scale(parentTransform.lossyScale, scale0); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) rotation0 = rotation0 * q;
			else rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) rotation0 = rotation0 * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		/// <summary>A direct child by name, or a path of names separated by '/'.</summary>
		public Transform FindChild(string childName)
		{
			Transform current = this;
			foreach (string part in childName.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in current.children)
					if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}
	}
}
