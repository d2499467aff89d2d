/*
 * Event action that starts spawning a wandering horde of the type set by the "spawn_type"
 * attribute. A remote client sends the type to the server in a NetPackageSpawnWanderingHorde,
 * which calls the same director component there. Otherwise the local AI director's wandering horde
 * component starts spawning directly.
 */
using System.Xml.Linq;
using UnityEngine.Scripting;

[Preserve]
public class MinEventActionSpawnWanderingHorde : MinEventActionBase
{
    private AIWanderingHordeSpawner.SpawnType spawnType;

    public override void Execute(MinEventParams _params)
    {
        if (GameManager.Instance.World.IsRemote())
        {
            NetPackageSpawnWanderingHorde package = NetPackageManager.GetPackage<NetPackageSpawnWanderingHorde>().Setup(spawnType);
            SingletonMonoBehaviour<ConnectionManager>.Instance.SendToServer(package);
        }
        else
        {
            // If the director or its wandering horde component is missing, nothing happens.
            GameManager.Instance.World.GetAIDirector()?.GetComponent<AIDirectorWanderingHordeComponent>()
                ?.StartSpawning(spawnType);
        }
    }

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        // Requiring a world here matters because Execute reads GameManager.Instance.World without
        // checking it.
        if (base.CanExecute(_eventType, _params) && GameManager.Instance.World != null)
        {
            return true;
        }
        return false;
    }

    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        bool parsed = base.ParseXmlAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "spawn_type")
            {
                spawnType = EnumUtils.Parse<AIWanderingHordeSpawner.SpawnType>(_attribute.Value);
                return true;
            }
        }
        return parsed;
    }
}
