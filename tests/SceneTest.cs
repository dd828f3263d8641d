using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the example's levels registered.
/// </summary>
public abstract class SceneTest {
    protected SceneTest() {
        Engine.Reset();
        Scenes.Register();
    }

    protected static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            Engine.Frame();
        }
    }

    protected static void FramesUntil(Func<bool> done) {
        for (int i = 0; !done(); i++) {
            Assert.True(i < 5000, "timed out");
            Engine.Frame();
        }
    }
}
