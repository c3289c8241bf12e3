/*
 * Gives or takes the item ItemId through ItemsManager. The block continues only when the manager
 * invokes the callback.
 */
using UnityEngine;


namespace Fungus
{
    [CommandInfo("Narrative",
                 "Item",
                 "")]
    [AddComponentMenu("")]
    public class ItemCmd : Command
    {
        public string ItemId;
        public ActionType Action;

        public enum ActionType
        {
            Give,
            Take
        }

        private ScrollRectPanel panel;

        public ItemCmd()
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Continue is not called here; each branch hands it to the manager as a callback.
            if (Action == ActionType.Give)
                ItemsManager.Instance.AddItem(ItemId, () => Continue());
            else
                ItemsManager.Instance.RemoveItem(ItemId, () => Continue());
            return;
        }

        public override Color GetButtonColor()
        {
            return base.GetButtonColor();
        }

        public override string GetSummary()
        {
            // For example, Give with ItemId "key" yields: Give item "key".
            return $"{Action} item \"{ItemId}\"";
        }
    }
}
