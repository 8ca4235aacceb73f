/*
 * Checks the GoKit Transform extensions: TweensComplete jumps a tween to its end and fires
 * onComplete, while TweensDestroy leaves the transform where it was and removes its tweens.
 */
using UnityEngine;
using Xunit;

public class PluginUseTests
{
	[Fact]
	public void GoKitExEndsOrStopsATransformsTweens()
	{
		Engine.Reset();
		var moved = new GameObject("moved").transform;
		var stopped = new GameObject("stopped").transform;
		bool completed = false;
		Go.to(moved, 1f, new GoTweenConfig().localPosition(new Vector3(10, 0, 0)).onComplete(t => completed = true));
		Go.to(stopped, 1f, new GoTweenConfig().localPosition(new Vector3(10, 0, 0)));
		Engine.RunFrames(3);

		moved.TweensComplete();
		stopped.TweensDestroy();
		// Read right after destroying, then compared after ten more frames to prove nothing moves
		// it.
		float stoppedAt = stopped.localPosition.x;
		Engine.RunFrames(10);

		Assert.True(completed);
		Assert.Equal(10f, moved.localPosition.x);
		Assert.Equal(stoppedAt, stopped.localPosition.x);
		Assert.Empty(Go.tweensWithTarget(stopped, true));
	}
}
