// Stand-in for the Fungus flowchart library's Clickable2D: a sprite the player can click, whose
// pointer hover shows the hover cursor while clicking is enabled.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fungus
{
    public class Clickable2D : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Tooltip("Is object clicking enabled")]
        [SerializeField] protected bool clickEnabled = true;

        [Tooltip("Mouse texture to use when hovering mouse over object")]
        [SerializeField] protected Texture2D hoverCursor;

        public virtual bool ClickEnabled { get { return clickEnabled; } set { clickEnabled = value; } }

        public void OnPointerEnter(PointerEventData eventData)
        {
            DoPointerEnter();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            DoPointerExit();
        }

        protected virtual void DoPointerEnter()
        {
            if (clickEnabled && hoverCursor != null)
            {
                Cursor.SetCursor(hoverCursor, Vector2.zero, CursorMode.Auto);
            }
        }

        protected virtual void DoPointerExit()
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
