// Stand-in for the Fungus flowchart library's drag event handlers: each starts its block when its
// Draggable2D starts a drag, is dropped on the target collider, or is dropped elsewhere.
using UnityEngine;

namespace Fungus
{
    public class DragStarted : EventHandler
    {
        [SerializeField] protected Draggable2D draggableObject;

        public virtual void OnDragStarted(Draggable2D draggable)
        {
            if (draggable == draggableObject)
            {
                ExecuteBlock();
            }
        }
    }

    public class DragCompleted : EventHandler
    {
        [Tooltip("Draggable object to listen for drag events on")]
        [SerializeField] protected Draggable2D draggableObject;

        [Tooltip("Drag target object to listen for drag events on")]
        [SerializeField] protected Collider2D targetObject;

        public virtual Draggable2D DraggableObject { get { return draggableObject; } }

        /// <summary>
        /// True while the draggable object's position lies inside the target collider's bounds.
        /// </summary>
        public virtual bool IsOverTarget()
        {
            if (draggableObject == null || targetObject == null || !targetObject.enabled)
            {
                return false;
            }
            Bounds bounds = targetObject.bounds;
            Vector3 position = draggableObject.transform.position;
            position.z = bounds.center.z;
            return bounds.Contains(position);
        }

        public virtual void OnDragCompleted(Draggable2D draggable)
        {
            if (draggable == draggableObject)
            {
                ExecuteBlock();
            }
        }
    }

    public class DragCancelled : EventHandler
    {
        [SerializeField] protected Draggable2D draggableObject;

        public virtual void OnDragCancelled(Draggable2D draggable)
        {
            if (draggable == draggableObject)
            {
                ExecuteBlock();
            }
        }
    }
}
