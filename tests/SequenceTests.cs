// Sequence runs Level.cs's SeqAct_* actions in turn; SceneTargets enables its won sequence.
using UnityEngine;
using Xunit;

public class SequenceTests
{
	// An action as the sequence editor leaves it: set up, then the given argument values stored (null keeps the default).
	static T Act<T>(params object[] values) where T : SequenceAction, new()
	{
		T action = new T();
		action.SetupNode();
		// Values are positional: values[i] goes to actionArgs[i], and a null skips that argument
		// so it keeps its default.
		for (int i = 0; i < values.Length; i++)
			if (values[i] != null) action.actionArgs[i].value = values[i];
		return action;
	}

	/// <summary>
	/// Builds a GameObject holding a Sequence with the given actions in order and returns that
	/// sequence.
	/// </summary>
	static Sequence Run(params SequenceAction[] actions)
	{
		Sequence sequence = null;
		Host.Build(() => { sequence = new GameObject("Sequence").AddComponent<Sequence>(); sequence.actions = actions; });
		return sequence;
	}

	/// <summary>
	/// The clip is registered under its own name but not played.
	/// </summary>
	static GameObject Animated(string clip, float length, WrapMode wrapMode = WrapMode.Default)
	{
		GameObject go = new GameObject("Animated", typeof(Animation));
		go.animation.AddClip(new AnimationClip(clip, length, wrapMode), clip);
		return go;
	}

	/// <summary>
	/// Gives the GunFire its flare object and shot audio before use.
	/// </summary>
	static GunFire Gun()
	{
		GunFire gun = null;
		Host.Build(() => {
			gun = new GameObject("Gun").AddComponent<GunFire>();
			gun.flareObject = new GameObject("Flare");
			gun.shotAudio = Host.Prefab("Shot");
		});
		return gun;
	}

	[Fact]
	public void TheLastTargetEnablesTheWonSequenceWhichPlaysItsAnimationThenCallsItsMethod()
	{
		Play.Fresh();
		GameObject hero = null;
		GunFire gun = null;
		Sequence won = null;
		Host.Build(() => {
			hero = Animated("Cheer", 1f, WrapMode.Once);
			gun = Gun();
			won = new GameObject("Won").AddComponent<Sequence>();
			won.enabled = false;
			// Won starts disabled. Its actions play Cheer with a cross-fade of 0, then call
			// StartShooting on the gun's GunFire component.
			won.actions = new SequenceAction[] { Act<SeqAct_PlayAnimation>(hero, "Cheer", 0f), Act<SeqAct_CallMethod>(gun.gameObject, "GunFire", "StartShooting") };
			SceneTargets scene = new GameObject("Scene").AddComponent<SceneTargets>();
			// With three targets, two TargetHit messages leave the won sequence disabled and the
			// third enables it.
			scene.numTargets = 3;
			scene.wonGameSequence = won;
		});
		Host.Frame();
		MessageManager.SendMessage("TargetHit");
		MessageManager.SendMessage("TargetHit");
		Assert.False(won.enabled);
		MessageManager.SendMessage("TargetHit");
		Assert.True(won.enabled);
		// Thirty frames later Cheer, a once-only clip, is still playing and the gun is not yet
		// shooting. The method is called only after the clip ends, and by then Cheer has stopped.
		Host.Frames(30);
		Assert.True(hero.animation.IsPlaying("Cheer"));
		Assert.False(gun.shooting);
		Assert.True(Host.RunUntil(() => gun.shooting));
		Assert.False(hero.animation.IsPlaying("Cheer"));
	}

	/// <summary>
	/// Only the Once rows wait. Every other wrap mode completes in the first frame while the clip
	/// plays, whatever the cross-fade and queued values; a null cross-fade keeps its default.
	/// </summary>
	[Theory]
	[InlineData(WrapMode.Once, 0f, false, true)]
	[InlineData(WrapMode.Once, 0.3f, true, true)]
	[InlineData(WrapMode.Loop, null, false, false)]
	[InlineData(WrapMode.ClampForever, 0f, true, false)]
	[InlineData(WrapMode.Default, 0.3f, false, false)]
	public void PlayAnimationWaitsOnlyForAOnceClip(WrapMode wrapMode, object crossFade, bool queued, bool waits)
	{
		Play.Fresh();
		GameObject go = Animated("Run", 1f, wrapMode);
		SeqAct_PlayAnimation play = Act<SeqAct_PlayAnimation>(go, "Run", crossFade, queued);
		Run(play);
		Host.Frame();
		Assert.True(go.animation.IsPlaying("Run"));
		Assert.Equal(!waits, play.actionComplete);
		if (waits) {
			Assert.True(Host.RunUntil(() => play.actionComplete));
			Assert.False(go.animation.IsPlaying("Run"));
		}
	}

	[Fact]
	public void BlendWaitsAFadeTimeAndWeightTakenFromOtherActionsOutputs()
	{
		Play.Fresh();
		// Nine frames first, so the frame count read later as the weight is well past zero.
		Host.Frames(9);
		GameObject go = Animated("Wave", 1f, WrapMode.Loop);
		SeqAct_AnimationInfo info = Act<SeqAct_AnimationInfo>(go, "Wave");
		SeqAct_BlendAnimation blend = Act<SeqAct_BlendAnimation>(go, "Wave");
		// The fade time comes from the info action's output for the 1-second Wave clip.
		blend.actionArgs[3].inputAction = info;
		// The weight is the frame count, an int in a FLOAT output.
		(blend.actionArgs[2].inputAction, blend.actionArgs[2].inputIndex) = (Act<SeqAct_TimeValues>(), 4);
		Run(info, blend);
		// The blend is still running after four 0.25-second frames and complete after the fifth.
		Host.Frames(4, 0.25f);
		Assert.False(blend.actionComplete);
		Host.Frame(0.25f);
		Assert.True(blend.actionComplete);
		// The expected weight is four less than the frame count at the end.
		Assert.Equal(Time.frameCount - 4, go.animation["Wave"].weight);
	}

	[Fact]
	public void SetAnimationSetsOnlyTheFieldsItIsTold()
	{
		Play.Fresh();
		GameObject go = Animated("Aim", 2f, WrapMode.Loop);
		go.animation.Play("Aim");
		// The expected state keeps the clip's Loop wrap mode although Once is among the arguments,
		// so unflagged values are not applied.
		Run(Act<SeqAct_SetAnimation>(go, "Aim", false, false, true, 0.4f, false, (int)WrapMode.Once, false, 1.5f,
			true, 0.5f, false, 3f, true, 1f, true, 2, true, (int)AnimationBlendMode.Additive));
		// The time step is zero, so playback does not advance the time being checked.
		Host.Frame(0f);
		AnimationState s = go.animation["Aim"];
		Assert.Equal((true, 0.4f, WrapMode.Loop, 1f, 2f, 2, AnimationBlendMode.Additive), (s.enabled, s.weight, s.wrapMode, s.time, s.speed, s.layer, s.blendMode));
	}

	/// <summary>
	/// The action completes in every row, but the gun shoots only when the component exists, the
	/// method exists and the call is not a network call.
	/// </summary>
	[Theory]
	[InlineData("GunFire", "StartShooting", false, true)]
	[InlineData("GunFire", "StartShooting", true, false)]
	[InlineData("GunFire", "Reload", false, false)]
	[InlineData("Archer", "StartShooting", false, false)]
	public void CallMethodCallsOnlyAnExistingMethodWhenNotANetworkCall(string component, string method, bool networkCall, bool called)
	{
		Play.Fresh();
		GunFire gun = Gun();
		SeqAct_CallMethod call = Act<SeqAct_CallMethod>(gun.gameObject, component, method, networkCall);
		Run(call);
		Host.Frame();
		Assert.True(call.actionComplete);
		Assert.Equal(called, gun.shooting);
	}

	[Fact]
	public void WaitForKeyUpWaitsForItsKey()
	{
		Play.Fresh();
		SeqAct_WaitForKeyUp wait = Act<SeqAct_WaitForKeyUp>((int)KeyCode.Space);
		Run(wait);
		// Releasing N must not complete the wait; the Space press and release that follows must.
		foreach (KeyCode key in new[] { KeyCode.N, KeyCode.Space }) {
			Assert.False(wait.actionComplete);
			Play.Press(key);
		}
		Assert.True(wait.actionComplete);
	}
}
