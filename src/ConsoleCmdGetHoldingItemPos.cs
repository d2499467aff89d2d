/*
 * Reports the local position of the "WeaponMesh" child under the item the command sender is
 * holding, writing it to the console and copying it to the system clipboard. Execute picks the
 * player, checks that an item is held and has that child, then hands the transform to
 * CopyWeaponPosition.
 */
using System.Collections.Generic;
using UnityEngine;


[UnityEngine.Scripting.Preserve]
public class ConsoleCmdGetHoldingItemPos : ConsoleCmdAbstract
{
    public override string[] getCommands()
    {
        return ["copypos"];
    }

    public override void Execute(List<string> _params, CommandSenderInfo _senderInfo)
    {
        World world = GameManager.Instance.World;
        // When world.IsRemote() is true, the sender's entityId is used as a key into
        // world.Players.dict; otherwise the local primary player is used.
        EntityPlayer player = world.IsRemote() ? world.Players.dict[_senderInfo.RemoteClientInfo.entityId] : world.GetPrimaryPlayer();

        // The null-conditional keeps the lookup from throwing when nothing is held; the checks
        // below then report which of the two lookups failed.
        Transform weaponMesh = player.inventory.GetHoldingItemTransform()?.FindInChilds("WeaponMesh");

        if (player.inventory.GetHoldingItemTransform() == null)
        {
            Log.Warning("You must be holding an item to run this command.");
            return;
        }

        if (weaponMesh == null)
        {
            Log.Warning($"Transform 'WeaponMesh' was not found on '{player.inventory.GetHoldingItemTransform().gameObject.name}'.");
            return;
        }

        CopyWeaponPosition(weaponMesh);
    }

    /// <summary>
    /// Copies the local position to the clipboard.
    /// </summary>
    /// <param name="weaponMesh">Weapon mesh transform.</param>
    private void CopyWeaponPosition(Transform weaponMesh)
    {
        // The clipboard text takes the form Vector3(x, y, z), while the console line below labels
        // each axis separately.
        System.Windows.Forms.Clipboard.SetText($"Vector3({weaponMesh.localPosition.x}, {weaponMesh.localPosition.y}, {weaponMesh.localPosition.z})");
        SdtdConsole.Instance.Output($"X({weaponMesh.localPosition.x}) Y({weaponMesh.localPosition.y}) Z({weaponMesh.localPosition.z})");
        SdtdConsole.Instance.Output("Position copied to the clipboard.");
    }

    public override string getDescription()
    {
        return "Outputs the local position of the item the player is holding and copies it to the clipboard.";
    }
}
