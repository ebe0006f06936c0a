using UnityEngine;

/// <summary>
/// One step of a Sequence, with the arguments it reads and the outputs it gives.
/// </summary>
[System.Serializable]
public abstract class SequenceAction
{
	public string classType = string.Empty;
	public string type = string.Empty;
	public string category = string.Empty;
	public int numInputs;
	public int numOutputs;
	public float boxHeight;
	public ObjectAttribute[] actionArgs = new ObjectAttribute[0];
	public ObjectAttribute[] outputArgs = new ObjectAttribute[0];
	public Sequence parentSequence;
	[System.NonSerialized]
	public bool actionComplete;

	public abstract void SetupNode ();

	public void ResizeArgArray (int size)
	{
	}

	public void ResizeOutputArgArray (int size)
	{
	}

	public void SetDefaultLinkColours ()
	{
	}

	public virtual void StartAction ()
	{
	}

	public virtual void UpdateAction ()
	{
	}

	public virtual object GetOutputValue (int index)
	{
		return null;
	}

	public virtual void RenderArguments (Vector2 offsetPosition, float scale)
	{
	}
}
