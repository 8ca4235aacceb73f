using System;
using System.Collections.Generic;
using DeepCopyCSharp;
using UnityEngine;
using Xunit;

public class PluginUseTests
{
	[Serializable]
	class Node { public string name; public List<Node> next = new List<Node>(); }

	[Fact]
	public void DeepCopyHelperCopiesAGraph()
	{
		var a = new Node { name = "a" };
		a.next.Add(new Node { name = "b" });
		a.next.Add(a.next[0]);

		var copy = DeepCopyHelper.DeepCopy(a);
		Assert.NotSame(a.next[0], copy.next[0]);
		Assert.Same(copy.next[0], copy.next[1]);
		Assert.Equal("b", copy.next[1].name);
	}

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
		float stoppedAt = stopped.localPosition.x;
		Engine.RunFrames(10);

		Assert.True(completed);
		Assert.Equal(10f, moved.localPosition.x);
		Assert.Equal(stoppedAt, stopped.localPosition.x);
		Assert.Empty(Go.tweensWithTarget(stopped, true));
	}
}
