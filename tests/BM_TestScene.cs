/*
 * Base class for the xUnit scene tests. The constructor points the save folder at a new temporary
 * folder, clears the offline and paid test flags, loads the named scene and takes the log written
 * so far. Dispose resets the host and deletes that folder. The assembly attribute runs the tests
 * one at a time, because they share the static host and data path.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs on a freshly built scene, with its own save folder.</summary>
public abstract class BM_TestScene : System.IDisposable
{
	protected BM_TestScene(string scene)
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		google.bTestOffline = false;
		IAPManager.bTestPaid = false;
		BM_Host.Load(scene);
		Host.TakeLog();
	}

	public void Dispose()
	{
		Host.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}

	protected static BM_cAppController App { get { return MonoSingleton<BM_cAppController>.Instance; } }
	protected static BM_cGameController G { get { return MonoSingleton<BM_cGameController>.Instance; } }
	protected static BM_cUI_Ingame UI { get { return MonoSingleton<BM_cUI_Ingame>.Instance; } }
	protected static T Get<T>(string name) { return Host.Find(name).GetComponent<T>(); }
	protected static bool Active(string name) { return Host.Find(name).activeInHierarchy; }
	protected static bool Logged(string text) { return Host.TakeLog().Exists(l => l.Contains(text)); }
}
