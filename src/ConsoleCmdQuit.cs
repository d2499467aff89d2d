/*
 * Console command "quit" or "q" that prints a message and then calls Application.Quit to close the
 * game.
 */
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.Scripting.Preserve]
public class ConsoleCmdQuit : ConsoleCmdAbstract
{
    public override string[] getCommands() => ["quit", "q"];

    public override string getDescription() => "quits the game to the desktop";

    /// <summary>
    /// Returning true lets the command run from the main menu as well as in a game.
    /// </summary>
    public override bool AllowedInMainMenu => true;

    public override void Execute(List<string> _params, CommandSenderInfo _senderInfo)
    {
        // Quit the game.
        SdtdConsole.Instance.Output("Quitting game...");
        Application.Quit();
    }
}
