/*
 * Extension methods that put an Animation clip at its start or just before its end, set its speed
 * and play it. Some of them are coroutines that wait first, so they only run when started with
 * StartCoroutine. Play and Reverse can also drive a clip by hand: each frame they add real elapsed
 * time to their own clock, turn it into normalizedTime and sample the pose, so they do not follow
 * Time.timeScale. Every method looks its clip up as animation[clipName].
 */
using System.Collections;
using UnityEngine;
using System;

// Static class that add extension methods for Unity Animation component.
internal static class AnimationExtensions
{
	/// <summary>
	/// WaitForSeconds counts scaled time, so the delay stretches or pauses with Time.timeScale
	/// before the clip is rewound and played forward.
	/// </summary>
	public static IEnumerator PlayFromStartWithWait(this Animation animation, string clipName, float wait)
	{
		yield return new WaitForSeconds(wait);
		animation[clipName].normalizedTime = 0;
		animation[clipName].speed = 1;
		animation.Play(clipName);
	}

	public static IEnumerator PlayFromEndWithWait(this Animation animation, string clipName, float wait)
	{
		yield return new WaitForSeconds(wait);
		// Starting just below 1 and playing at speed -1 runs the clip backward toward 0.
		animation[clipName].normalizedTime = .99999f;
		animation[clipName].speed = -1;
		animation.Play(clipName);
	}


	/// <summary>
	/// Plays the animation clip once from normalizedTime 0.
	/// </summary>
	public static void PlayFromStart(this Animation animation, string clipName)
	{
		animation[clipName].normalizedTime = 0;
		animation[clipName].speed = 1;
		animation.Play(clipName);
	}
	public static void SetOnStart(this Animation animation, string clipName)
	{
		// If the speed is already 0, the clip is left alone, so repeated calls do not restart it.
		// Otherwise the clip is frozen on its first frame by playing it at speed 0.
		if (animation[clipName].speed != 0)
		{
			animation[clipName].normalizedTime = 0;
			animation[clipName].speed = 0;
			animation.Play(clipName);
		}
	}
	public static void PlayFromEnd(this Animation animation, string clipName)
	{
		animation[clipName].normalizedTime = 0.99999f;
		animation[clipName].speed = -1;
		animation.Play(clipName);
	}


	public static void PlayFromEndWithSpeed(this Animation animation, string clipName, float speed)
	{
		animation[clipName].normalizedTime = .99999f;
		animation[clipName].speed = speed;
		animation.Play(clipName);
	}

	public static void PlayFromStartWithSpeed(this Animation animation, string clipName, float speed)
	{
		animation[clipName].normalizedTime = 0;
		animation[clipName].speed = speed;
		animation.Play(clipName);
	}


	/// <summary>
	/// Moves normalizedTime by numberOfFrames / frameCount without playing the clip, then yields
	/// once. Example: from 0.9 with 2 frames of 10 it reaches 1.1, which wraps to 0.1.
	/// </summary>
	public static IEnumerator PlayFrame(this Animation animation, string clipName, float numberOfFrames, float frameCount)
	{
		AnimationState _currState = animation[clipName];
		int step = 1;
		// A negative count steps backward. Example: -3 frames of 10 from 0.2 gives -0.1, which
		// wraps to 0.9.
		if (numberOfFrames < 0)
		{
			step = -1;
			numberOfFrames = -numberOfFrames;
		}
		// A frameCount of 0 would divide by zero, so the state is left unchanged.
		if (frameCount == 0 || step == 0)
		{
			yield break;
		}
		_currState.normalizedTime += numberOfFrames / frameCount * step;
		if (_currState.normalizedTime > 1)
		{
			_currState.normalizedTime = _currState.normalizedTime - 1;
		}
		else if (_currState.normalizedTime < 0)
		{
			_currState.normalizedTime = 1 + _currState.normalizedTime;
		}
		yield return null;
	}


	/// <summary>
	/// Plays the animation clip once using CustomTime or timeScale property based on the useTimeScale parameter.
	/// if useTimeSCale is true then it uses the playback speed from the AnimationState to play the animation.
	/// otherwise it uses Custom Time variables to have more control over its time 
	///
	/// note: *when useTimeScale = false then the AnimationState.speed property will be overriden
	/// </summary>
	public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action<bool> onComplete)
	{
		// Manual branch. The clock grows by the real time between frames, and normalizedTime is
		// progress divided by length. Example: 0.5 s into a 2 s clip gives 0.25.
		if (!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _progressTime = 0f;
			float _timeAtLastFrame = 0f;
			float _timeAtCurrentFrame = 0f;
			float deltaTime = 0f;
			
			animation.Play(clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while (isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();
				// A clip that does not loop ends once progress reaches its length. A looping clip
				// resets progress to 0 and keeps going.
				if (_progressTime >= _currState.length)
				{
					if (_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
					{
						_progressTime = 0.0f;
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
			// Waits one more frame before reporting completion.
			yield return null;
			if (onComplete != null)
			{
				onComplete(true);
			}
		}
		else
		{
			// In this branch the clip plays at its own speed and onComplete is not called.
			animation.Play(clipName);
		}
		yield return null;
	}

	public static IEnumerator Reverse(this Animation animation, string clipName, bool useTimeScale, Action<bool> onComplete)
	{
		if (!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _progressTime = 0f;
			float _timeAtLastFrame = 0f;
			float _timeAtCurrentFrame = 0f;
			float deltaTime = 0f;
			
			animation.Play(clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while (isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				_progressTime += deltaTime;
				// Each frame the clip is played, set, sampled and then stopped, so the component
				// does not advance it between manual samples.
				animation.Play();
				// Mirrors Play, counting down from the end. Example: 0.5 s into a 2 s clip gives 1
				// - 0.25 = 0.75.
				_currState.normalizedTime = 1 - (_progressTime / _currState.length);
				animation.Sample();
				animation.Stop();
				if (_progressTime >= _currState.length)
				{
					if (_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
					{
						_progressTime = 0.0f;
					}
				}
				
				yield return new WaitForEndOfFrame();
			}
			yield return null;
			if (onComplete != null)
			{
				onComplete(true);
			}
		}
		else
		{
			// Plays backward from the end, then polls once a frame until the clip stops before
			// calling onComplete.
			animation.PlayFromEnd(clipName);
			while (animation.IsPlaying(clipName))
			{
				yield return null;
			}
			if (onComplete != null)
			{
				onComplete(true);
			}
		}

	}
}
