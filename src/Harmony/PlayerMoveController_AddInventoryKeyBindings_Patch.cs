/*
 * After the move controller initializes, adds two extra keyboard-and-mouse toolbelt actions to the
 * player's input set. They are bound by default to the minus and equals keys.
 * CreateInventoryAction builds each action with its name key, group and input type. It returns
 * null when an action of that name already exists, so a repeated Init adds no duplicate.
 */
using System.Linq;
using HarmonyLib;
using InControl;

namespace Harmony
{
    [HarmonyPatch(typeof(PlayerMoveController))]
    [HarmonyPatch(nameof(PlayerMoveController.Init))]
    public class PlayerMoveController_AddInventoryKeyBindings_Patch
    {
        public static void Postfix(PlayerMoveController __instance)
        {
            var inventorySlot11 = CreateInventoryAction("Inventory11", Key.Minus, __instance.playerInput,
                                                        "inpActInventorySlot11Name",
                                                        actionDescKey: null,
                                                        actionGroup: PlayerActionData.GroupToolbelt,
                                                        appliesToInputType: PlayerActionData.EAppliesToInputType.KbdMouseOnly);

            var inventorySlot12 = CreateInventoryAction("Inventory12", Key.Equals, __instance.playerInput,
                                                        "inpActInventorySlot12Name",
                                                        actionDescKey: null,
                                                        actionGroup: PlayerActionData.GroupToolbelt,
                                                        appliesToInputType: PlayerActionData.EAppliesToInputType.KbdMouseOnly);

            // Only actions that were actually created are added, so InventoryActions gains each
            // new slot at most once.
            if (inventorySlot11 != null)
            {
                __instance.playerInput.InventoryActions.Add(inventorySlot11);
            }
            if (inventorySlot12 != null)
            {
                __instance.playerInput.InventoryActions.Add(inventorySlot12);
            }
        }

        private static PlayerAction CreateInventoryAction(string name, Key key, PlayerActionSet owner, string actionNameKey, string actionDescKey,
                                                          PlayerActionData.ActionGroup actionGroup,
                                                          PlayerActionData.EAppliesToInputType appliesToInputType = PlayerActionData.EAppliesToInputType.Both,
                                                          bool allowRebind = true)
        {
            // This name check is the duplicate guard. The null it returns is filtered out by the
            // caller before anything is added.
            if (owner.Actions.Any(a => a.Name == name))
            {
                return null;
            }

            // ActionUserData receives the name key, the description key (null here), the group,
            // the input type and the rebind flag, followed by three fixed flags.
            var action = new PlayerAction(name, owner)
            {
                UserData = new PlayerActionData.ActionUserData(actionNameKey, actionDescKey, actionGroup, appliesToInputType, allowRebind, false, false, true)
            };

            // The key is registered through AddDefaultBinding, so it becomes the action's default
            // binding.
            action.AddDefaultBinding(key);

            return action;
        }
    }
}
