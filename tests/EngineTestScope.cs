using System;
using System.IO;
using UnityEngine;

/// <summary>Test helper: a fresh engine with its own persistent data folder; the folder goes when disposed.</summary>
public sealed class EngineTestScope : IDisposable
{
	public readonly string DataPath;

	public EngineTestScope()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
		Engine.Reset();
		// The UI lock is static and outlives the engine's reset: a test that ended while the main menu
		// waited for the message system would leave every control of the next test disabled.
		FPLUIComponent.AreAllComponentsDisabled = false;
	}

	/// <summary>Restarts the stand-in with the same data folder (PlayerPrefs read again from their file).</summary>
	public void Restart() { Engine.Reset(); }

	/// <summary>Runs frames until the condition holds; false when it did not within the given frames.</summary>
	public static bool RunUntil(Func<bool> condition, int maxFrames = 500)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return true;
			Engine.RunFrame();
		}
		return condition();
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
