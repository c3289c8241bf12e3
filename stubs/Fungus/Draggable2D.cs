// Stand-in for the Fungus flowchart library's Draggable2D: a sprite the player drags with the
// pointer; dropping it tells the DragCompleted handlers over their target, else DragCancelled.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fungus
{
    public class Draggable2D : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Tooltip("Is object dragging enabled")]
        [SerializeField] protected bool dragEnabled = true;

        [Tooltip("Move object back to its starting position when drag is completed")]
        [SerializeField] protected bool returnOnCompleted = true;

        [Tooltip("Move object back to its starting position when drag is cancelled")]
        [SerializeField] protected bool returnOnCancelled = true;

        [Tooltip("Time object takes to return to its starting position")]
        [SerializeField] protected float returnDuration = 1f;

        [Tooltip("Mouse texture to use when hovering mouse over object")]
        [SerializeField] protected Texture2D hoverCursor;

        protected Vector3 startingPosition;
        protected Vector3 delta;

        public virtual bool DragEnabled { get { return dragEnabled; } set { dragEnabled = value; } }

        public void OnBeginDrag(PointerEventData eventData)
        {
            DoBeginDrag();
        }

        public void OnDrag(PointerEventData eventData)
        {
            DoDrag();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DoEndDrag();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            DoPointerEnter();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            DoPointerExit();
        }

        /// <summary>
        /// The live handlers of this type; each one checks itself which draggable it waits for.
        /// </summary>
        protected virtual List<T> GetHandlers<T>() where T : EventHandler
        {
            return new List<T>(FindObjectsOfType<T>());
        }

        protected virtual void DoBeginDrag()
        {
            if (!dragEnabled)
            {
                return;
            }
            startingPosition = transform.position;
            delta = PointerPosition() - transform.position;
            delta.z = 0;
            foreach (DragStarted handler in GetHandlers<DragStarted>())
            {
                handler.OnDragStarted(this);
            }
        }

        /// <summary>
        /// Keeps the grab point under the pointer.
        /// </summary>
        protected virtual void DoDrag()
        {
            if (!dragEnabled)
            {
                return;
            }
            Vector3 position = PointerPosition() - delta;
            position.z = transform.position.z;
            transform.position = position;
        }

        protected virtual void DoEndDrag()
        {
            if (!dragEnabled)
            {
                return;
            }
            bool completed = false;
            foreach (DragCompleted handler in GetHandlers<DragCompleted>())
            {
                if (handler.DraggableObject == this && handler.IsOverTarget())
                {
                    handler.OnDragCompleted(this);
                    completed = true;
                }
            }
            if (!completed)
            {
                foreach (DragCancelled handler in GetHandlers<DragCancelled>())
                {
                    handler.OnDragCancelled(this);
                }
            }
            if (completed ? returnOnCompleted : returnOnCancelled)
            {
                LeanTween.move(gameObject, startingPosition, returnDuration).setEase(LeanTweenType.easeOutExpo);
            }
        }

        protected virtual void DoPointerEnter()
        {
            if (dragEnabled && hoverCursor != null)
            {
                Cursor.SetCursor(hoverCursor, Vector2.zero, CursorMode.Auto);
            }
        }

        protected virtual void DoPointerExit()
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        private Vector3 PointerPosition()
        {
            return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
        }
    }
}
