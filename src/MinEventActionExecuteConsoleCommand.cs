/*
 * Event action that runs a console command given by the "command" XML attribute. On a remote
 * client the command is sent to the server in a package; otherwise it executes synchronously in
 * the local console.
 */
using System.Xml.Linq;
using UnityEngine.Scripting;

[Preserve]
public class MinEventActionExecuteConsoleCommand : MinEventActionBase
{
    private string command;

    public override void Execute(MinEventParams _params)
    {
        // Execute uses the world without a null check and relies on CanExecute having required
        // one.
        if (GameManager.Instance.World.IsRemote())
        {
            SingletonMonoBehaviour<ConnectionManager>.Instance.SendToServer(
                NetPackageManager.GetPackage<NetPackageConsoleCmdServer>().Setup(command));
            return;
        }

        SdtdConsole.Instance.ExecuteSync(command, null);
    }

    public override bool CanExecute(MinEventTypes _eventType, MinEventParams _params)
    {
        if (base.CanExecute(_eventType, _params) && GameManager.Instance.World != null)
        {
            // An empty or absent command keeps the action from running.
            return !string.IsNullOrEmpty(command);
        }
        return false;
    }

    public override bool ParseXmlAttribute(XAttribute _attribute)
    {
        bool parsed = base.ParseXmlAttribute(_attribute);
        if (!parsed)
        {
            string localName = _attribute.Name.LocalName;
            if (localName == "command")
            {
                command = _attribute.Value;
                return true;
            }
        }
        return parsed;
    }
}
