// Stand-in for the UI toolkit's tweens (toolkit not shipped): UITweener plays only when told, frame by frame over its duration, then runs onFinished; TweenPosition moves localPosition.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float duration = 0.25f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float mFactor;
	private bool mPlaying;
	private AnimationOrTween.Direction mDirection = AnimationOrTween.Direction.Forward;

	public AnimationOrTween.Direction direction { get { return mDirection; } }

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
		mPlaying = true;
		enabled = true;
	}

	// Flips the direction, except that a tween at its start always plays forward.
	public void Toggle()
	{
		Play(mFactor == 0f || mDirection == AnimationOrTween.Direction.Reverse);
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	// The tween stops before onFinished runs, so a handler may play it again.
	private void Update()
	{
		if (!mPlaying) return;
		bool forward = mDirection == AnimationOrTween.Direction.Forward;
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (forward ? step : -step));
		bool finished = forward ? mFactor >= 1f : mFactor <= 0f;
		OnUpdate(mFactor, finished);
		if (!finished) return;
		mPlaying = false;
		enabled = false;
		UITweener previous = current;
		current = this;
		EventDelegate.Execute(onFinished);
		current = previous;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
