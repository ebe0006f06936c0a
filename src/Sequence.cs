using UnityEngine;

/// <summary>
/// Runs its actions in turn once enabled: each is started once, then updated every frame until it
/// is complete. Actions with no input only feed other actions' arguments and are not run.
/// </summary>
public class Sequence : MonoBehaviour
{
	public SequenceAction[] actions = new SequenceAction[0];

	int current;
	bool started;

	void OnEnable ()
	{
		foreach (SequenceAction action in actions) {
			action.parentSequence = this;
			action.SetupNode();
			action.actionComplete = false;
		}
		current = 0;
		started = false;
	}

	void Update ()
	{
		while (current < actions.Length) {
			SequenceAction action = actions[current];
			if (action.numInputs > 0) {
				if (started) {
					action.UpdateAction();
				} else {
					started = true;
					action.StartAction();
				}
				if (!action.actionComplete)
					return;
			}
			current++;
			started = false;
		}
	}
}
