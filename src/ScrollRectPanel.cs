using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The items panel: lists the owned items as scroll items and shows each item that is given or taken
/// before the story goes on.
/// </summary>
public class ScrollRectPanel : MonoBehaviour
{
    [SerializeField]
    private HorizontalScrollItem _itemPrefab;
    [SerializeField]
    private Transform _content;
    [SerializeField]
    private float _itemWidth = 1f;

    private readonly Dictionary<string, HorizontalScrollItem> _items = new Dictionary<string, HorizontalScrollItem>();
    // The views in the order they were added: they stand side by side in that order.
    private readonly List<HorizontalScrollItem> _views = new List<HorizontalScrollItem>();

    void Awake()
    {
        foreach (var item in ItemsManager.Instance.GetModels())
            AddScrollItem(item.ID);

        ItemsManager.ItemAdded += OnItemAdded;
        ItemsManager.ItemRemoved += OnItemRemoved;
    }

    void OnDestroy()
    {
        ItemsManager.ItemAdded -= OnItemAdded;
        ItemsManager.ItemRemoved -= OnItemRemoved;
    }

    private void OnItemAdded(string id, Action continueAction)
    {
        AddScrollItem(id);
        continueAction();
    }

    private void OnItemRemoved(string id, Action continueAction)
    {
        HorizontalScrollItem scrollItem;
        if (_items.TryGetValue(id, out scrollItem))
        {
            _items.Remove(id);
            _views.Remove(scrollItem);
            Destroy(scrollItem.gameObject);
            for (int i = 0; i < _views.Count; i++)
                _views[i].Position = i * _itemWidth;
        }
        continueAction();
    }

    private void AddScrollItem(string id)
    {
        var model = ItemsManager.Instance.GetModel(id);
        var scrollItem = Instantiate(_itemPrefab);
        scrollItem.transform.SetParent(_content, false);
        scrollItem.name = id;
        scrollItem.Position = _items.Count * _itemWidth;
        var icon = scrollItem.GetComponentInChildren<Image>();
        if (icon != null && model != null)
            icon.sprite = model.Icon;
        _items.Add(id, scrollItem);
        _views.Add(scrollItem);
    }
}
