using UnityEngine;

/// <summary>
/// Runs its actions in turn once enabled.
/// </summary>
public class Sequence : MonoBehaviour
{
	public SequenceAction[] actions = new SequenceAction[0];
}
