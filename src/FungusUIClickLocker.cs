/*
 * Blocks Fungus click handling while the pointer is over this UI element, and registers itself
 * with the in-game menu on Awake. Entering sets the flag to false. Exiting restores it, and so
 * does releasing the pointer unless StaticButton is set. An inactive object always reports clicks
 * allowed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FungusUIClickLocker : MonoBehaviour, IFungusInputAllower, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public bool StaticButton;
    private bool _isClickAllowed = true;
    /// <summary>
    /// Возвращает, разрешено ли обрабатывать клики FungusUI
    /// </summary>
    public bool IsClickAllowed
    {
        get { return _isClickAllowed || !this.gameObject.activeInHierarchy; }
        private set { _isClickAllowed = value; }
    }

    public bool IsSubmitAllowed { get { return true; } }

    private void Awake()
    {
        IngameMenuLayer.AddAllowObject(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsClickAllowed = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!StaticButton)
        {
            IsClickAllowed = true;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsClickAllowed = true;
    }
}
