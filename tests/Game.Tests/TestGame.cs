// Test helper: a new start of the game for each test, as the player does it.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    /// Destroys everything, gives the game fresh PlayerPrefs, and boots GameClient.
    public static GameClient Boot(RuntimePlatform platform = RuntimePlatform.Android)
    {
        FrameLoop.Reset();
        UserData.Instance.Info = null;
        UserData.Instance.Legion = null;
        MainInterface.s_IsCompletionFlash = true;
        Application.platform = platform;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        GameClient client = new GameObject("GameClient").AddComponent<GameClient>();
        FrameLoop.Frame();
        return client;
    }

    /// Runs frames until the condition holds; fails after the seconds.
    public static void Until(Func<bool> condition, float seconds = 10f)
    {
        Xunit.Assert.True(FrameLoop.RunUntil(condition, seconds), "timed out");
    }
}
