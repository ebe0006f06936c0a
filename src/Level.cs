/*
 * Holds level bookkeeping components, a routine that measures the gap between two line segments,
 * and a set of SequenceAction nodes for animation, particles, input, reflection calls and time
 * values. SceneTargets listens through MessageManager for "TargetHit" and "ChargingGuyExploded"
 * messages. It then broadcasts "WonLevel" or "LostLevel" and enables the Sequence assigned to that
 * outcome. Most SequenceAction nodes declare their link counts and argument slots in SetupNode,
 * read those slots by index in StartAction, and report completion through actionComplete, either
 * at once or later from UpdateAction polling. SeqAct_AnimationInfo and SeqAct_TimeValues have no
 * links and instead fill outputArgs whenever GetOutputValue is called, so the slot order set in
 * SetupNode must match the indices read later.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//-----------------------------------------------------

public class SceneTargets : MonoBehaviour {
	/// <summary>
	/// Count of "TargetHit" messages since the component was last enabled; it is compared with
	/// numTargets after each increment.
	/// </summary>
	int targetsHit;

	/// <summary>
	/// Number of hits needed to win. TargetHit tests for equality right after incrementing from 0,
	/// so a value of 0 or less never triggers LevelWon, and hits past the target do not fire it
	/// again.
	/// </summary>
	public int numTargets = 8;
	/// <summary>
	/// Enabled when a "ChargingGuyExploded" message arrives. It may be left unassigned, in which
	/// case only the "LostLevel" message goes out.
	/// </summary>
	public Sequence endGameSequence;
	public Sequence wonGameSequence;

	bool lostLevel;

	void OnEnable() {
		// Registration here is paired with the unregistration in OnDisable, so the handlers are
		// attached only while the component is enabled. The count is reset so that each enable
		// starts a fresh tally.
		MessageManager.RegisterReceiver("TargetHit", TargetHit);
		MessageManager.RegisterReceiver("ChargingGuyExploded", ChargingGuyExploded);
		targetsHit = 0;
	}
	
	void OnDisable() {
		MessageManager.UnregisterReceiver("TargetHit", TargetHit);
		MessageManager.UnregisterReceiver("ChargingGuyExploded", ChargingGuyExploded);
	}
	
	void Start() {
		// OnEnable runs before Start, so this repeats the reset already done there; either reset
		// alone leaves the count at 0 before the first hit.
		targetsHit = 0;
	}
	
	void TargetHit() {
		// Example with numTargets = 8: the eighth message makes targetsHit 8 and LevelWon runs
		// once; a ninth hit makes 9, which no longer matches.
		targetsHit++;
		if (targetsHit == numTargets)
			LevelWon();
	}
	
	void LevelWon() {
		MessageManager.SendMessage("WonLevel");
		// Unity's object truth test fails for a null or destroyed Sequence, so an unassigned slot
		// just skips the enable.
		if(wonGameSequence)
			wonGameSequence.enabled = true;
	}
	
	public void ChargingGuyExploded() {
		// Each explosion message sends "LostLevel" and enables the end sequence again, whatever
		// the values of lostLevel or the hit count.
		lostLevel = true;
		MessageManager.SendMessage("LostLevel");
		if(endGameSequence)
			endGameSequence.enabled = true;
	}
}
//-----------------------------------------------------

/// This script sets the global audio volume to the local value on start, and restores it on disable
/// This allows a scene to use a unique volume setting
public class SceneVolume : MonoBehaviour {
	/// <summary>
	/// Written to AudioListener.volume, Unity's global volume in the 0 to 1 range, when the object
	/// starts.
	/// </summary>
	public float volume = 1f;

	void Start() {
		AudioListener.volume = volume;
	}
	
	void OnDisable() {
		// On disable the global value is set to 1, whatever it was before Start changed it.
		AudioListener.volume = 1f;
	}
}
//-----------------------------------------------------
public class SegmentIntersection
{
	// Find the shortest distance between two line segments
	public static float SegmentSegmentDistance(Vector3 segment1Start, Vector3 segment1End, Vector3 segment2Start, Vector3 segment2End)
	{
		// Segment 1 is segment1Start + s*u and segment 2 is segment2Start + t*v, with s and t in
		// 0..1. The result is the length of the gap between the closest such pair of points.
		Vector3 u = segment1End - segment1Start;
		Vector3 v = segment2End - segment2Start;
		Vector3 w = segment1Start - segment2Start;
		// a and c are the squared lengths of the segments. b, d and e are the cross terms of the
		// quadratic |w + s*u - t*v|^2, whose minimum the code finds.
		float a = Vector3.Dot(u,u);         // always >= 0
		float b = Vector3.Dot(u,v);
		float c = Vector3.Dot(v,v);         // always >= 0
		float d = Vector3.Dot(u,w);
		float e = Vector3.Dot(v,w);
		// D is zero when u and v are parallel or either segment has zero length, because then b*b
		// reaches a*c. It is the shared denominator of both unclamped parameters.
		float D = a*c - b*b;        // always >= 0
		float sc, sN, sD = D;       // sc = sN / sD, default sD = D >= 0
		float tc, tN, tD = D;       // tc = tN / tD, default tD = D >= 0
		// float.Epsilon is the smallest positive float, so D < SMALL_NUM holds only when D is 0 or
		// negative. Nearly parallel lines with a tiny positive D still take the general branch,
		// and the final Abs tests only catch numerators that are exactly zero.
		float SMALL_NUM = float.Epsilon;

		// compute the line parameters of the two closest points
		if (D < SMALL_NUM) {         // the lines are almost parallel
			sN = 0.0f;              // force using point P0 on segment S1
			sD = 1.0f;              // to prevent possible division by 0.0 later
			tN = e;
			// With s fixed at 0, t is the projection of segment1Start onto segment 2, e / c. When
			// segment 2 has zero length c and e are 0, so the t=0 edge below picks s.
			tD = c;
		}
		else {                       // get the closest points on the infinite lines
			// Unclamped solution for the infinite lines: sc = (b*e - c*d) / D and tc = (a*e - b*d)
			// / D. Example: u = (2,0,0), v = (0,2,0) and w = (-1,1,-1) give a = 4, b = 0, c = 4, d
			// = -2, e = 2 and D = 16, so sN = 8 and tN = 8; both parameters are 0.5 and already in
			// range.
			sN = (b*e - c*d);
			tN = (a*e - b*d);
			// When s has to be clamped to an end, t is recomputed as the best t for that fixed end
			// of segment 1. That t may itself be clamped by the tests that follow.
			if (sN < 0.0) {          // sc < 0 => the s=0 edge is visible
				sN = 0.0f;
				tN = e;
				tD = c;
			}
			else if (sN > sD) {  // sc > 1 => the s=1 edge is visible
				sN = sD;
				tN = e + b;
				tD = c;
			}
		}

		// With t clamped to an end, s becomes the projection of that end of segment 2 onto segment
		// 1: -d / a for t = 0 and (b - d) / a for t = 1. The projection is clamped to 0..1 by
		// keeping sN at 0 or setting it to sD.
		if (tN <= 0.0f) {            // tc <= 0 => the t=0 edge is visible
			tN = 0.0f;
			// recompute sc for this edge
			if (-d < 0.0f)
				sN = 0.0f;
			else if (-d > a)
				sN = sD;
			else {
				// Example: parallel segments u = v = (1,0,0) one unit apart, with w = (0,-1,0),
				// give e = 0 and d = 0. So t is clamped to 0 and s ends as 0 / 1 = 0, returning
				// |w| = 1.
				sN = -d;
				sD = a;
			}
		}
		else if (tN > tD) {      // tc > 1 => the t=1 edge is visible
			tN = tD;
			// recompute sc for this edge
			if ((-d + b) < 0.0f)
				sN = 0;
			else if ((-d + b) > a)
				sN = sD;
			else {
				sN = (-d + b);
				sD = a;
			}
		}
		// finally do the division to get the points' locations
		sc = (Mathf.Abs(sN) < SMALL_NUM ? 0.0f : sN / sD);
		tc = (Mathf.Abs(tN) < SMALL_NUM ? 0.0f : tN / tD);

		// get the difference of the two closest points
		return (w + (sc * u) - (tc * v)).magnitude;   // = S1(sc) - S2(tc)
	}
}
//-----------------------------------------------------

/*
	Outputs information about a Unity animation, such as its length.
*/
[Serializable]
public class SeqAct_AnimationInfo : SequenceAction
{
	/// <summary>
	/// Resolved again on every GetOutputValue call from the current argument values; nothing
	/// carries over between calls.
	/// </summary>
	private Animation animationComponent;
	private string animationName = string.Empty;

	public SeqAct_AnimationInfo()
	{
		classType = "SeqAct_AnimationInfo";
		type = "AnimationInfo";
		category = "Animation";
	}
	
	public override void SetupNode()
	{
		// 0 inputs, 0 outputs
		numInputs = 0;
		// No input or output links: the node only supplies a value through its output argument.
		numOutputs = 0;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(2);
		
		actionArgs[0].name = "Animation GameObject";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Animation To Wait For";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
		
		// Create output args
		ResizeOutputArgArray(1);
		
		outputArgs[0].name = "Length";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;
	}

	public override object GetOutputValue(int index)
	{
		GameObject go = actionArgs[0].ValueAsGameObject();
		// GetComponentInChildren also checks the object itself, so an Animation on the object or
		// on any child is used. A missing object leaves the component null.
		animationComponent = go ? go.GetComponentInChildren<Animation>() : null;
		animationName = actionArgs[1].ValueAsString();
		
		// Returns null rather than a length when the object, the component or the named clip is
		// missing.
		if (animationComponent == null || animationComponent[animationName] == null)
			return null;

		// Only index 0, the Length slot, is refreshed. For a 2.5 second clip the slot holds 2.5
		// before the base implementation is called with the same index.
		if (index == 0)
			outputArgs[0].value = animationComponent[animationName].length;

		return base.GetOutputValue(index);
	}
	
	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}

//-----------------------------------------------------
/*
	Blends a Unity animation towards a target weight.  

	This action will complete once the fade time has passed.
*/
[Serializable]
public class SeqAct_BlendAnimation : SequenceAction
{
	private Animation animationComponent;
	private string animationName = string.Empty;
	/// <summary>
	/// Countdown in seconds. It is set from Fade Time at start and reduced by Time.deltaTime on
	/// each update; the action completes when it reaches 0 or below.
	/// </summary>
	private float waitTime;

	public SeqAct_BlendAnimation()
	{
		classType = "SeqAct_BlendAnimation";
		type = "BlendAnimation";
		category = "Animation";
	}
	
	public override void SetupNode()
	{
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(4);
		
		actionArgs[0].name = "GameObject to Animate";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Animation To Play";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
		
		actionArgs[2].name = "Target Weight";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;
		
		actionArgs[3].name = "Fade Time";
		actionArgs[3].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[3].takesInputAction = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		// Each failure logs an error, marks the action complete and returns before Blend is
		// called.
		if(!actionArgs[0].ValueAsGameObject())
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		animationComponent = actionArgs[0].ValueAsGameObject().GetComponentInChildren<Animation>();
		if(!animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			actionComplete = true;
			return;
		}
		
		animationName = actionArgs[1].ValueAsString();
		waitTime = actionArgs[3].ValueAsFloat();
		// A zero fade completes at once, but Blend is still called with it.
		if (waitTime == 0.0f)
			actionComplete = true;

		animationComponent.Blend(animationName, actionArgs[2].ValueAsFloat(), waitTime);
	}
	
	public override void UpdateAction()
	{
		base.UpdateAction();
		
		// Example with Fade Time 0.5 at 60 frames per second: each call subtracts about 0.0167, so
		// completion comes on roughly the 30th update. A negative Fade Time completes on the first
		// update.
		waitTime -= Time.deltaTime;
		if (waitTime <= 0.0f)
			actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}

//-----------------------------------------------------
/*
	Plays a Unity animation.  

	This action will complete immediately unless the animation's wrap mode is Once; then it waits for the animation to end
*/
[Serializable]
public class SeqAct_PlayAnimation : SequenceAction
{
	private Animation animationComponent;
	private string animationName = string.Empty;

	public SeqAct_PlayAnimation()
	{
		classType = "SeqAct_PlayAnimation";
		type = "PlayAnimation";
		category = "Animation";
	}
	
	public override void SetupNode()
	{
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(4);
		
		actionArgs[0].name = "GameObject to Animate";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Animation To Play";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
		
		actionArgs[2].name = "CrossFade time";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;
		// The cross-fade time is seeded with 0.3 only when the slot is still empty, so a value
		// already stored in the argument survives later SetupNode calls.
		if(actionArgs[2].value == null)
			actionArgs[2].value = 0.3f;
		
		actionArgs[3].name = "Play Queued?";
		actionArgs[3].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[3].takesInputAction = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();

		GameObject go = actionArgs[0].ValueAsGameObject();

		if(!go)
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		// Unlike the blend and wait actions, only the object itself is searched, not its children.
		animationComponent = go.GetComponent<Animation>();
		if(!animationComponent)
		{
			Debug.LogError("No Animation component on GO " + go.transform.name);
			actionComplete = true;
			return;
		}
		
		animationName = actionArgs[1].ValueAsString();
		// A cross-fade time of exactly 0 uses Play or PlayQueued. Any other value, including the
		// 0.3 default, cross-fades over that many seconds, queued when Play Queued? is set.
		if (actionArgs[2].ValueAsFloat() == 0.0f)
		{
			if (actionArgs[3].ValueAsBool())
				animationComponent.PlayQueued(animationName);
			else
				animationComponent.Play(animationName);
		}
		else
		{
			if (actionArgs[3].ValueAsBool())
				animationComponent.CrossFadeQueued(animationName,actionArgs[2].ValueAsFloat());
			else
				animationComponent.CrossFade(animationName, actionArgs[2].ValueAsFloat());
		}

		// The state is looked up after playback starts. A name with no state only logs a message
		// and leaves actionComplete false, so completion then rests on the IsPlaying check in
		// UpdateAction.
		AnimationState state = animationComponent[animationName];

		//  unless the wrap mode is Once, we mark it as complete right away
		if(state)
		{
			if(state.wrapMode != WrapMode.Once)
				actionComplete = true;
		}
		else
			Debug.Log("No state '" + animationName + "' on " + go.transform.name);
	}

	public override void UpdateAction()
	{
		base.UpdateAction();
		
		// Finishes the action on the first update in which the named clip is no longer playing,
		// for example after a Once clip reaches its end.
		if (!animationComponent.IsPlaying(animationName))
			actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}

//-----------------------------------------------------
/*
	Use this to do some pretty advanced tweaking of an animation
*/
[Serializable]
public class SeqAct_SetAnimation : SequenceAction
{
	private Animation animationComponent;
	private string animationName = string.Empty;

	public SeqAct_SetAnimation()
	{
		classType = "SeqAct_SetAnimation";
		type = "SetAnimation";
		category = "Animation";
	}
	
	public override void SetupNode()
	{
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(21);
		
		// Taller editor box to fit the long argument list.
		boxHeight = 600.0f;
		
		// After the object and clip name, the arguments come in pairs: each even slot from 2
		// upward is a "Set" toggle, and the slot after it holds the value applied only when that
		// toggle is on. StartAction reads these fixed indices, so this order must stay in step
		// with it.
		int i = 0;
		actionArgs[i].name = "GameObject with Animation";
		actionArgs[i].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[i].takesInputAction = true;
		++i;

		actionArgs[i].name = "Animation To Play";
		actionArgs[i].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[i].takesInputAction = true;
		++i;
		
		// enabled
		actionArgs[i].name = "Set Enabled";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Enabled";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		
		// weight
		actionArgs[i].name = "Set Weight";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Weight";
		actionArgs[i].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[i].takesInputAction = true;
		++i;
		
		// wrap mode
		actionArgs[i].name = "Set Wrap Mode";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Wrap Mode";
		actionArgs[i].attributeType = ObjectAttribute.Type.INT;
		actionArgs[i].takesInputAction = true;
		++i;
				
		// time
		actionArgs[i].name = "Set Time";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Time";
		actionArgs[i].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[i].takesInputAction = true;
		++i;
		
		// normalized time
		actionArgs[i].name = "Set Normalized Time";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Normalized Time";
		actionArgs[i].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[i].takesInputAction = true;
		++i;
		
		// speed
		actionArgs[i].name = "Set Speed";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Speed";
		actionArgs[i].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[i].takesInputAction = true;
		++i;
		
		// normalized speed
		actionArgs[i].name = "Set Normalized Speed";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Normalized Speed";
		actionArgs[i].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[i].takesInputAction = true;
		++i;
		
		// layer
		actionArgs[i].name = "Set Layer";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Layer";
		actionArgs[i].attributeType = ObjectAttribute.Type.INT;
		actionArgs[i].takesInputAction = true;
		++i;
				
		// blend mode
		actionArgs[i].name = "Set Blend Mode";
		actionArgs[i].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[i].takesInputAction = true;
		++i;
		
		actionArgs[i].name = "Blend Mode";
		actionArgs[i].attributeType = ObjectAttribute.Type.INT;
		actionArgs[i].takesInputAction = true;
		++i;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		// Marked complete before any check, so every early return below still finishes the action;
		// the whole node acts in this single call.
		actionComplete = true;
		
		GameObject go = actionArgs[0].ValueAsGameObject();
		
		if(!go)
		{
			Debug.LogError("No GO set for SeqAct_SetAnimation in the Sequence attached to " + parentSequence.transform.name);
			return;
		}
		
		// Tries the object itself first, then falls back to its children.
		animationComponent = go.GetComponent<Animation>();
		if(!animationComponent)
			animationComponent = go.GetComponentInChildren<Animation>();
		if(!animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			return;
		}

		// Settings are applied in slot order. When both Set Time and Set Normalized Time are on,
		// the normalized value wins because it is written last, and Normalized Speed likewise
		// overrides Speed. Wrap Mode and Blend Mode are stored as ints and cast straight to the
		// Unity enums.
		animationName = actionArgs[1].ValueAsString();
		
		// enabled
		if(actionArgs[2].ValueAsBool())
			animationComponent[animationName].enabled = actionArgs[3].ValueAsBool();
		
		// weight
		if(actionArgs[4].ValueAsBool())
			animationComponent[animationName].weight = actionArgs[5].ValueAsFloat();
	
		// wrap mode
		if(actionArgs[6].ValueAsBool())
			animationComponent[animationName].wrapMode = (WrapMode) actionArgs[7].ValueAsInt();
		
		// time
		if(actionArgs[8].ValueAsBool())
			animationComponent[animationName].time = actionArgs[9].ValueAsFloat();
		
		// normalized time
		if(actionArgs[10].ValueAsBool())
			animationComponent[animationName].normalizedTime = actionArgs[11].ValueAsFloat();
		
		// speed
		if(actionArgs[12].ValueAsBool())
			animationComponent[animationName].speed = actionArgs[13].ValueAsFloat();
		
		// normalized speed
		if(actionArgs[14].ValueAsBool())
			animationComponent[animationName].normalizedSpeed = actionArgs[15].ValueAsFloat();
		
		// layer
		if(actionArgs[16].ValueAsBool())
			animationComponent[animationName].layer = actionArgs[17].ValueAsInt();
	
		// blend mode
		if(actionArgs[18].ValueAsBool())
			animationComponent[animationName].blendMode = (AnimationBlendMode) actionArgs[19].ValueAsInt();
		
		actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}

//-----------------------------------------------------
[Serializable]
public class SeqAct_StopAnimation : SequenceAction
{
	private Animation animationComponent;
	private string animationName = string.Empty;

	public SeqAct_StopAnimation()
	{
		classType = "SeqAct_StopAnimation";
		type = "StopAnimation";
		category = "Animation";
	}
	
	public override void SetupNode()
	{
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(3);
		
		actionArgs[0].name = "GameObject to Animate";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Animation To Stop";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
		
		actionArgs[2].name = "Fade out time";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		// Completes in this same call whether or not the stop succeeds.
		actionComplete = true;
		
		if(!actionArgs[0].ValueAsGameObject())
		{
			Debug.LogError("No GO set");
			return;
		}
		
		// Only the object itself is searched for the Animation, not its children.
		animationComponent = actionArgs[0].ValueAsGameObject().GetComponent<Animation>();
		animationName = actionArgs[1].ValueAsString();
		
		
		if(!animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			return;
		}

		// Stops only the named clip.
		animationComponent.Stop(animationName);
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}


//-----------------------------------------------------
// WaitForAnimation: We need to always have a WaitForAnimation action to wait on Animations
// Those things are FireAndForget and we can not wait on them otherwise.
[Serializable]
public class SeqAct_WaitForAnimation : SequenceAction
{
	private Animation animationComponent;
	private string animationName = string.Empty;

	public SeqAct_WaitForAnimation()
	{
		classType = "SeqAct_WaitForAnimation";
		type = "WaitForAnimation";
		category = "Animation";
	}
	
	public override void SetupNode()
	{
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(2);
		
		actionArgs[0].name = "Animation GameObject";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Animation To Wait For";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();

		if(!actionArgs[0].ValueAsGameObject())
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		animationComponent = actionArgs[0].ValueAsGameObject().GetComponentInChildren<Animation>();
		if(!animationComponent)
		{
			Debug.LogError("No Animation component on GO");
			actionComplete = true;
			return;
		}
		
		animationName = actionArgs[1].ValueAsString();
		// If the clip is not playing when the action starts, the action completes now instead of
		// waiting for the clip to start.
		if (!animationComponent.IsPlaying(animationName))
		{
			actionComplete = true;
			return;
		}
	}

	public override void UpdateAction()
	{
		base.UpdateAction();
		
		// The same test runs on each update: the first frame in which the named clip is not
		// playing ends the wait.
		if (!animationComponent.IsPlaying(animationName))
			actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}
//-----------------------------------------------------

[Serializable]
public class SeqAct_ParticleEmission : SequenceAction
{
	public SeqAct_ParticleEmission()
	{
		classType = "SeqAct_ParticleEmission";
		type = "ParticleEmission";
		category = "Dynamic Objects";
	}
	
	public override void SetupNode()
	{
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(3);
		
		actionArgs[0].name = "GameObject";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;

		actionArgs[1].name = "Emission enabled?";
		actionArgs[1].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[1].takesInputAction = true;
		// Both toggles default to true only when their slot is empty, so a stored value is kept
		// across later SetupNode calls.
		if (actionArgs[1].value == null)
			actionArgs[1].value = true;
		
		actionArgs[2].name = "Recursive?";
		actionArgs[2].attributeType = ObjectAttribute.Type.BOOL;
		actionArgs[2].takesInputAction = true;
		if (actionArgs[2].value == null)
			actionArgs[2].value = true;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		if (actionArgs.Length > 1)
		{
			GameObject go = actionArgs[0].ValueAsGameObject();
			if (go == null)
			{
				Debug.LogError("No GameObject assigned");
				actionComplete = true;
				return;
			}
			
			// The recursive path uses GetComponentsInChildren, which includes the object itself
			// along with its active children. Otherwise only an emitter on the object itself is
			// touched, and a missing one is ignored without a message.
			if (actionArgs[2].ValueAsBool())
			{
				bool emit = actionArgs[1].ValueAsBool();
				foreach (ParticleEmitter emitter in go.GetComponentsInChildren<ParticleEmitter>())
					emitter.emit = emit;
			}
			else
			{
				bool emit = actionArgs[1].ValueAsBool();
				ParticleEmitter emitter = go.GetComponent<ParticleEmitter>();
				if (emitter != null)
					emitter.emit = emit;
			}
		}
		else
			Debug.LogError("Action " + type + " doesn't have enough actionargs");

		// The missing-object return also sets completion, so the action finishes in one call on
		// every path.
		actionComplete = true;
	}
}
//-----------------------------------------------------
[Serializable]
public class SeqAct_Fade : SequenceAction
{
	public SeqAct_Fade() {
		classType = "SeqAct_Fade";
		type = "Fade";
		category = "Effects";
	}

	public override void SetupNode()
    {
		// one input and one output for the sequence mode, 1 output indicator
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(1);
		
		actionArgs[0].name = "Fade Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.INT;
		actionArgs[0].takesInputAction = false;
        // The fade type is reset to 0 on every SetupNode call, and with takesInputAction false it
        // is not fed by a link.
        actionArgs[0].value = 0;

	}
	
	float prevFadePercent;
	public override void StartAction() 
    {
		base.StartAction();
		
	}
	
	public override void UpdateAction() 
    {
		base.UpdateAction();
	}
	
	/// <summary>
	/// Coroutine helper: once started, it waits the given seconds and then marks the action
	/// complete.
	/// </summary>
	IEnumerator EndAfterXSeconds(float seconds) 
    {
		yield return new WaitForSeconds(seconds);
		actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
    {
		
	}
}
//-----------------------------------------------------
/*
    Executes a specified method on a GameObject
*/
[System.Serializable]
public class SeqAct_CallMethod : SequenceAction
{
	public SeqAct_CallMethod() {
		classType = "SeqAct_CallMethod";
		type = "CallMethod";
		category = "Functions";
	}
	public override void SetupNode()
	{
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();
        // Taller node box for the four argument rows.
        boxHeight = 120.0f;

		// Create args
		ResizeArgArray(4);

		// source
		actionArgs[0].name = "GameObject";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;
		// target
		actionArgs[1].name = "Component";
		actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[1].takesInputAction = true;
        // method
        actionArgs[2].name = "Method";
        actionArgs[2].attributeType = ObjectAttribute.Type.STRING;
        actionArgs[2].takesInputAction = true;
        // network call
        actionArgs[3].name = "Network Call";
        actionArgs[3].attributeType = ObjectAttribute.Type.BOOL;

	}
	public override void StartAction()
	{
		base.StartAction();
		
		GameObject go = actionArgs[0].ValueAsGameObject();
		if(!go)
		{
			Debug.LogError("No GO set");
			actionComplete = true;
			return;
		}
		
		// The component is found by its type name string. A name that matches no component on this
		// object returns null, which is reported below.
		Component comp = go.GetComponent(actionArgs[1].ValueAsString());

		if(!comp)
		{
			Debug.LogError("No Valid " + actionArgs[1].ValueAsString() + " Component on " + go.name);
			actionComplete = true;
			return;
		}
		string method = actionArgs[2].ValueAsString();

		// GetMethod with only a name searches public methods and throws when that name is
		// overloaded. Invoke with null arguments needs a method that takes no parameters.
		System.Reflection.MethodInfo mi = comp.GetType().GetMethod(method);

		if (mi == null) 
		{			
			Debug.LogError("No Valid Method on Component " + method);
			actionComplete = true;
			return;
		}

		// With Network Call set, the method is found and checked but not invoked in this call.
		// Either way the action completes at once.
		if (!actionArgs[3].ValueAsBool())
			mi.Invoke( comp, null );
		actionComplete = true;
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
}

//-----------------------------------------------------
/// Waits until the given key is released
[Serializable]
public class SeqAct_WaitForKeyUp : SequenceAction
{
	/// <summary>
	/// Fallback key, used until StartAction copies the configured one from slot 0.
	/// </summary>
	KeyCode keyCode = KeyCode.N;
	
	public SeqAct_WaitForKeyUp()
	{
		classType = "SeqAct_WaitForKeyUp";
		type = "WaitForKeyUp";
		category = "Input";
	}

	public override void SetupNode()
	{
		// one input and one output for the sequence mode
		numInputs = 1;
		numOutputs = 1;
		
		SetDefaultLinkColours();

		// Create args
		ResizeArgArray(1);

		boxHeight = 50.0f;
		
		actionArgs[0].name = "Key To Hit";
		actionArgs[0].attributeType = ObjectAttribute.Type.INT;
		actionArgs[0].takesInputAction = true;
		// The key is stored as the int value of a KeyCode and seeded with N only when the slot is
		// empty.
		if (actionArgs[0].value == null)
			actionArgs[0].value = (int)KeyCode.N;
	
	}
	
	public override void StartAction()
	{
		base.StartAction();
		keyCode = (KeyCode)actionArgs[0].ValueAsInt();
	}
	public override void UpdateAction()
	{
		base.UpdateAction();
		// GetKeyUp is true only in the frame the key is released. A key held down before the
		// action starts still counts when let go, but a release before StartAction does not.
		if (Input.GetKeyUp(keyCode))
		{
			actionComplete = true;
			Debug.Log("Keu UP " + keyCode.ToString());
		}
	}
	public override void RenderArguments(Vector2 offsetPosition, float scale)
	{
		
	}
	
}

//-----------------------------------------------------
[Serializable]
public class SeqAct_TimeValues : SequenceAction
{
	public SeqAct_TimeValues()
	{
		classType = "SeqAct_TimeValues";	// the name of the representing C# Action class
		type = "TimeValues";	// The name that will appear in the ContextMenu
		category = "Internal Variables";	// The title of the ContextMenu category of this SeqAct
	}
	
	public override void SetupNode()
	{
		numInputs = 0;
		numOutputs = 0;
		
		SetDefaultLinkColours();

		// Create args
		ResizeOutputArgArray(6);
		
		outputArgs[0].name = "deltaTime";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;

		outputArgs[1].name = "fixedDeltaTime";
		outputArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		
		outputArgs[2].name = "time";
		outputArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		
		outputArgs[3].name = "realTimeSinceStartup";
		outputArgs[3].attributeType = ObjectAttribute.Type.FLOAT;

		outputArgs[4].name = "frameCount";
		outputArgs[4].attributeType = ObjectAttribute.Type.FLOAT;
		
		outputArgs[5].name = "timeScale";
		outputArgs[5].attributeType = ObjectAttribute.Type.FLOAT;
	}
	
	public override object GetOutputValue(int index)
	{
		// All six slots are refreshed on every call, whatever the index, so each read returns
		// current-frame values in the slot order named in SetupNode.
		outputArgs[0].value = Time.deltaTime;
		outputArgs[1].value = Time.fixedDeltaTime;
		outputArgs[2].value = Time.time;
		outputArgs[3].value = Time.realtimeSinceStartup;
		outputArgs[4].value = Time.frameCount;
		outputArgs[5].value = Time.timeScale;

		return base.GetOutputValue(index);
	}
}
