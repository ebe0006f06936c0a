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

	/// <summary>
	/// Sizes the arguments, keeping those already stored, so SetupNode only fills in what is new.
	/// </summary>
	public void ResizeArgArray (int size)
	{
		actionArgs = Resized(actionArgs, size);
	}

	public void ResizeOutputArgArray (int size)
	{
		outputArgs = Resized(outputArgs, size);
	}

	static ObjectAttribute[] Resized (ObjectAttribute[] args, int size)
	{
		System.Array.Resize(ref args, size);
		for (int i = 0; i < size; i++)
			if (args[i] == null)
				args[i] = new ObjectAttribute();
		return args;
	}

	// Link colours and argument drawing belong to the sequence editor's view, not the player.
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
		return outputArgs[index].value;
	}

	public virtual void RenderArguments (Vector2 offsetPosition, float scale)
	{
	}
}
