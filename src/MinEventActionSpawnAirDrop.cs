/*
 * Spawns an air drop. A remote client only sends a NetPackageSpawnAirDrop to the server, while the
 * host asks the AI director's air drop component and does nothing if either is missing.
 */
using UnityEngine;

[Preserve]
public class MinEventActionSpawnAirDrop : MinEventActionBase
{
	public override void Execute(MinEventParams _params)
	{
        if (GameManager.Instance.World.IsRemote())
        {
            NetPackageSpawnAirDrop package = NetPackageManager.GetPackage<NetPackageSpawnAirDrop>();
            ConnectionManager.Instance.SendToServer(package);
            return;
        }

        GameManager.Instance.World.GetAIDirector()?.GetComponent<AIDirectorAirDropComponent>()?.SpawnAirDrop();
    }

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
	{
		return base.CanExecute(_eventType, _params) && GameManager.Instance.World != null;
    }
}
