/*
 * Wraps a bounce animation in one UUUpdate, so callers can play and stop it as a single update.
 */
using System;

/// <summary>
/// よく使う動きをひとつの UUUpdate として再生する.
/// </summary>
public class MUStandardAnimationController : UUUpdate
{
	const float BounceRatio = 0.2f;

	private UUUpdate _update;

	/// <summary>
	/// from から to へ、一度行き過ぎてから戻って止まる.
	/// </summary>
	public void PlayBounce(float duration, float from, float to, Action<float> action, Action<bool> completion)
	{
		// Stops any running animation first, so at most one plays at a time.
		UUUpdate.Stop(_update);
		_update = UUUpdateQueues.New(UUStandardAnimation.GetBounce(duration, from, to, action, BounceRatio));
		Setup(completion);
	}

	protected override bool OnUpdate(float deltaTime)
	{
		// Returns false when nothing was started; otherwise it forwards the inner update's result.
		return _update != null && _update.Update(deltaTime);
	}

	protected override void OnStop()
	{
		UUUpdate.Stop(_update);
	}
}
