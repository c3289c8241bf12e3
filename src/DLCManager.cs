/*
 * Answers DLC questions and actions through a strategy object set in Initialize, and loads scenes,
 * loading asset bundles first when a scene cannot be loaded directly. LoadSceneAsync returns a
 * DLCAsyncOperation handle at once. Coroutines then run Unity's scene load, copy the handle's
 * allowSceneActivation onto it each frame, and call the handle's done callback at the end. Update
 * drops handles that are done from the pending list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;
using System.Collections;
using DLCAsyncOperationPair = System.Collections.Generic.KeyValuePair<DLCAsyncOperation, System.Action>;


public class DLCManager : BaseManager<DLCManager>
{
	private IDLCStrategy _dlcStrategy;
	/// <summary>
	/// Keeps each handle paired with the callback that marks it done, until Update sees it
	/// finished.
	/// </summary>
	private List<DLCAsyncOperationPair> _asyncOperations = new List<DLCAsyncOperationPair>();


	protected override void Initialize()
	{
		base.Initialize();

		// The static members below all go through Instance._dlcStrategy, so they depend on this
		// assignment having run.
		_dlcStrategy = new AndroidDLCStrategy();
	}

	public static bool DlcCanBeDownloaded
	{
		get { return Instance._dlcStrategy.DlcCanBeDownloaded; }
	}

	public static DLCStatus GetStatus(int dlcId)
	{
		return Instance._dlcStrategy.GetStatus(dlcId);
	}

	public static float GetInstallProgress(int dlcId)
	{
		return Instance._dlcStrategy.GetInstallProgress(dlcId);
	}


	public static bool BuyDlc(int dlcId)
	{
		return Instance._dlcStrategy.BuyDlc(dlcId);
	}

	public static bool InstallDlc(int dlcId)
	{
		return Instance._dlcStrategy.InstallDlc(dlcId);
	}

	public static bool UninstallDlc(int dlcId)
	{
		return Instance._dlcStrategy.UninstallDlc(dlcId);
	}
	

	/// <summary>
	/// The bundles are requested before the scene, so a scene stored in a bundle can be found when
	/// LoadScene runs.
	/// </summary>
	public static void LoadScene(string sceneName)
	{
		AssetBundleManager.LoadBundlesForScene(sceneName);

		SceneManager.LoadScene(sceneName);
	}

	public static DLCAsyncOperation LoadSceneAsync(string sceneName)
	{
		return Instance.LoadSceneAsyncInternal(sceneName);
	}

	private DLCAsyncOperation LoadSceneAsyncInternal(string sceneName)
	{
		System.Action doneCallback;
		// The constructor hands out its private Update through the out parameter, so only the
		// holder of the pair can mark the handle done.
		var asyncOperationPair = new DLCAsyncOperationPair(new DLCAsyncOperation(out doneCallback), doneCallback);
		_asyncOperations.Add(asyncOperationPair);

		// Scenes that Unity can already load skip the bundle step; any other scene has its bundles
		// loaded first.
		if (Application.CanStreamedLevelBeLoaded(sceneName))
		{
			StartCoroutine(LoadSceneCoroutine(sceneName, asyncOperationPair));
		}
		else
		{
			StartCoroutine(LoadSceneWithBundleCoroutine(sceneName, asyncOperationPair));
		}

		return asyncOperationPair.Key;
	}

	private IEnumerator LoadSceneWithBundleCoroutine(string sceneName, DLCAsyncOperationPair pair)
	{
		var op = AssetBundleManager.LoadBundlesForSceneAsync(sceneName);

		// Waits one frame at a time, and the scene load starts only after the bundle operation
		// reports done.
		while (!op.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return StartCoroutine(LoadSceneCoroutine(sceneName, pair));
	}

	private IEnumerator LoadSceneCoroutine(string sceneName, DLCAsyncOperationPair pair)
	{
		var op = SceneManager.LoadSceneAsync(sceneName);

		while (!op.isDone)
		{
			// The caller may change allowSceneActivation on the handle at any time, so it is
			// copied every frame. While it is false, Unity holds the load before activation and
			// the loop keeps waiting.
			if (op.allowSceneActivation != pair.Key.allowSceneActivation)
			{
				op.allowSceneActivation = pair.Key.allowSceneActivation;
			}

			yield return new WaitForEndOfFrame();
		}

		// Calls the handle's Update, which sets isDone so the manager's Update can drop the pair.
		pair.Value();
	}

	private void Update()
	{
		// Удаляем отработавшие операции
		for (var i = _asyncOperations.Count - 1; i >= 0; --i)
		{
			// Walks backwards so that RemoveAt does not shift entries that have not been checked
			// yet.
			if (_asyncOperations[i].Key.isDone)
				_asyncOperations.RemoveAt(i);
		}
	}
}

public class DLCAsyncOperation
{
	public DLCAsyncOperation(out System.Action doneCallback)
	{
		doneCallback = Update;
		// The -1 value marks a progress that has not been set yet.
		progress = -1f;
	}

	public bool isDone { get; private set; }
	public bool allowSceneActivation { get; set; }
	public float progress { get; set; }

	private void Update()
	{
		isDone = true;
	}
}
