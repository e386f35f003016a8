// Every test starts from a reset engine with the example's scenes registered; tests run one at a time
// since the engine's state is static.
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Host.Reset();
		Scenes.Register();
	}

	public void Dispose() => Host.Reset();

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	protected static bool Shown(string name) => GameObject.Find(name) != null;
	protected static bool Logged(string text) => Host.Logged.Exists(l => l.Contains(text));
}
