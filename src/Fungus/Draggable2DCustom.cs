/*
 * Extends Draggable2D to raise the renderer's sorting order and optionally hide direct children
 * while the object is dragged, and to restore both afterwards. Awake records the original sorting
 * order and the start position. DoBeginDrag records the pointer offset, notifies DragStarted
 * handlers and raises the object. DoEndDrag notifies matching DragCompleted handlers, or
 * DragCancelled handlers when none match, and tweens the object back with LeanTween where
 * configured. MoveTo changes only where it returns to.
 */
using UnityEngine;

namespace Fungus
{
	[RequireComponent(typeof(Renderer))]
	public class Draggable2DCustom : Draggable2D
	{
		//==============================================================================
		public int SortingOrderOnDrag = 100;
		public bool HideChildren = true;

		//==============================================================================
		private int _sortingOrder = -1;
		private Renderer _renderer;

		//==============================================================================
		protected void Awake()
		{
			_renderer = GetComponent<Renderer>();
			// This recorded order is what every drop restores. It is captured once, so later
			// changes to the order made elsewhere are overwritten on drop.
			_sortingOrder = _renderer.sortingOrder;
            startingPosition = transform.position;
		}

		protected void DragChanged(bool drag)
		{
			if (HideChildren)
			{
				foreach (Transform child in transform)
				{
					if (child.parent == transform)
					{
						child.gameObject.SetActive(!drag);	
					}
				}
			}
			
			if (drag)
			{
				// This adds to the current order. DoBeginDrag first sets it to SortingOrderOnDrag,
				// so with the default of 100 the order is 200 while dragging.
				_renderer.sortingOrder += SortingOrderOnDrag;
			}else
			{
				_renderer.sortingOrder = _sortingOrder;
			}
		}

		//==============================================================================
		#region Event functions
		protected override void DoEndDrag() 
		{
			if(!dragEnabled) 
				return;

            var overAnyDragCompleted = false;
            // Check for any draggable objects which are underneath this object
            foreach (DragCompleted listener in this.GetHandlers<DragCompleted>())
            {
                // Only handlers bound to this object whose target lies under it count as a
                // completed drop.
                if (listener.DraggableObject == this && listener.IsOverTarget())
                {
                    listener.OnDragCompleted(this);
                    overAnyDragCompleted = true;
                    if (returnOnCompleted)
					{
						// Children stay hidden and the order stays raised until the return tween
						// finishes.
						LeanTween.move(gameObject, startingPosition, returnDuration).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
						    {
						        DragChanged(false);
						        _renderer.sortingOrder = _sortingOrder;
						    });
					}
                }
            }

            // No drag completed target
            if (!overAnyDragCompleted)
            {
                // Call any drag events
                foreach (DragCancelled listener in this.GetHandlers<DragCancelled>()) 
                {
                    listener.OnDragCancelled(this);
                }
                
                // Animate draggable object back to it's starting position
                if (returnOnCancelled)
                {
                    // On cancel the object flies back to startingPosition, which MoveTo may have
                    // changed, and is restored only on arrival.
                    LeanTween.move(gameObject, startingPosition, returnDuration).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
                        {
                            DragChanged(false);
                        });
                }
                else
                {
                    // With no return animation, children and sorting order are restored at once
                    // where the object was dropped.
                    DragChanged(false);
                }
            }
		}
		
		protected override void DoBeginDrag() 
		{
			if(!dragEnabled) 
				return;
			
			// Drags do not start while the in-game menu blocks clicks.
			if(!IngameMenuLayer.IsClickAllowed)
			{
				return;
			}
			
			float screenX = Input.mousePosition.x;
			float screenY = Input.mousePosition.y;
			
			// A z of 10 is the distance in front of the camera used to convert the pointer to
			// world space.
			Vector3 worldDragStart = Camera.main.ScreenToWorldPoint(new Vector3(screenX, screenY, 10f));
			
			// The offset between the pointer and the object keeps the object from jumping to the
			// pointer. Zeroing z keeps it a flat 2D offset.
			delta = worldDragStart - transform.position;
			delta.z = 0;
			
			// Call any drag events
			foreach (DragStarted listener in this.GetHandlers<DragStarted>()) 
			{
				listener.OnDragStarted(this);
			}
			
			_renderer.sortingOrder = SortingOrderOnDrag;
			DragChanged(true);
		}

		/// <summary>
		/// Empty overrides replace the base class's pointer enter handling.
		/// </summary>
		protected override void DoPointerEnter() 
		{
		}

		/// <summary>
		/// Empty overrides replace the base class's pointer exit handling.
		/// </summary>
		protected override void DoPointerExit() 
		{
		}
		#endregion

		//==============================================================================
		public void MoveTo(Transform target)
		{
			// Only the return target moves; the object stays where it is until a drop sends it
			// back.
			startingPosition = target.position;
		}
	}
}
