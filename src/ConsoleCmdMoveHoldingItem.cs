/*
 * Nudges the "WeaponMesh" child of the held item along one local axis by a signed offset, for
 * example "move x 0.05" or "m y -0.1". Execute resolves the player the same way as the copypos
 * command, checks that an item and its mesh exist, then checks the arguments. The offset is added
 * to the current local position, so repeated calls accumulate, and copypos can read the result
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;


[UnityEngine.Scripting.Preserve]
public class ConsoleCmdMoveHoldingItem : ConsoleCmdAbstract
{
    public override string[] getCommands()
    {
        return ["move", "m"];
    }

    public override void Execute(List<string> _params, CommandSenderInfo _senderInfo)
    {
        World world = GameManager.Instance.World;
         EntityPlayer player = world.IsRemote() ? world.Players.dict[_senderInfo.RemoteClientInfo.entityId] : world.GetPrimaryPlayer();
         Transform weaponMesh = player.inventory.GetHoldingItemTransform()?.FindInChilds("WeaponMesh");

        if (player.inventory.GetHoldingItemTransform() == null)
        {
            Log.Warning("You must be holding an item to run this command.");
            return;
        }

        if (weaponMesh == null)
        {
            Log.Warning($"Transform 'WeaponMesh' was not found in '{player.inventory.GetHoldingItemTransform().gameObject.name}'.");
            return;
        }

        // This check must come before _params[0] is read, or an empty argument list would index
        // out of range.
        if (_params.Count == 0)
        {
            Log.Warning("Invalid number of arguments, you must provide only one number as a parameter.");
            return;
        }

        // The axis name is matched case-insensitively, and each axis block is tested on its own. A
        // first argument other than x, y or z falls through all three and changes nothing, with no
        // message.
        if (_params[0].EqualsCaseInsensitive("x"))
        {
            if (_params.Count != 2)
            {
                Log.Warning("Invalid number of arguments, you must provide only one number as a parameter.");
                return;
            }
            
            // If the number does not parse, the position is left unchanged and no warning is
            // logged.
            if (float.TryParse(_params[1], out float x))
            {
                // Example: with localPosition.x at 0.10, "move x 0.05" sets it to 0.15, and the y
                // and z components are copied unchanged.
                weaponMesh.localPosition = new Vector3(weaponMesh.localPosition.x + x, weaponMesh.localPosition.y, weaponMesh.localPosition.z);
            }
        }

        if (_params[0].EqualsCaseInsensitive("y"))
        {
            if (_params.Count != 2)
            {
                Log.Warning("Invalid number of arguments, you must provide only one number as a parameter.");
                return;
            }
            
            if (float.TryParse(_params[1], out float y))
            {
                weaponMesh.localPosition = new Vector3(weaponMesh.localPosition.x, weaponMesh.localPosition.y + y, weaponMesh.localPosition.z);
            }
        }

        if (_params[0].EqualsCaseInsensitive("z"))
        {
            if (_params.Count != 2)
            {
                Log.Warning("Invalid number of arguments, you must provide only one number as a parameter.");
                return;
            }
            
            if (float.TryParse(_params[1], out float z))
            {
                weaponMesh.localPosition = new Vector3(weaponMesh.localPosition.x, weaponMesh.localPosition.y, weaponMesh.localPosition.z + z);
            }
        }
    }

    public override string getDescription()
    {
        return "Moves the item the player is holding on the x, y or z axis.";
    }
}
