/*
 * Tracks which items are owned in a ModelsStorage backed by file prefs, loaded at start-up. Adding
 * and removing items flips that flag and raises static events, passing a continuation to the
 * handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemsManager : BaseManager<ItemsManager>
{
	public const string AssetsFolder = "Assets/Resources/Models/Items";

	private ModelsStorage<Item> _storage;

	public static event Action<string,Action> ItemAdded;
	public static event Action<string,Action> ItemRemoved;

	protected override void Initialize()
	{
		base.Initialize();

		_storage = new ModelsStorage<Item>(new FilePrefsStorage());
		_storage.LoadModels();
	}

	public Item GetModel(string name)
	{
		return _storage.GetModel(name);
	}

	public IEnumerable<Item> GetModels(bool existed = true)
	{
		// With existed true, only items marked as owned are returned; with false, every stored
		// model is returned.
		return existed ? _storage.QueryModels(m => _storage.HasModel(m.ID)) : _storage.QueryModels(null);
	}

	public void AddItem(string id, Action continueAction, bool silent = false)
	{
		Debug.Log("ItemsManager - Add item: " + id);
		if (!_storage.HasModel(id))
		{
			_storage.SetModel(id, true);
			// When silent or with no subscribers, continueAction is not called here.
			if (ItemAdded != null && !silent)
				ItemAdded(id, continueAction);
		}
		else
		{
			Debug.LogErrorFormat ("Trying to add item '{0}' which is already exists!", id);
			// A duplicate add leaves storage unchanged but still runs the continuation.
			continueAction ();
		}
	}

	public void RemoveItem(string id, Action continueAction)
	{
		Debug.Log ("ItemsManager - Remove item: " + id);
		// Clears the flag whether or not the item was owned; without subscribers, continueAction
		// is not called.
		_storage.SetModel(id, false);
		if (ItemRemoved != null)
			ItemRemoved(id, continueAction);
	}
}
