// The game's part, and no more: loads the built mod folder, sets up a world whose local player holds an item
// whose model has a "WeaponMesh", then runs each line of standard input in the console until input ends or the game quits.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        string modPath = args.Length > 0 ? args[0] : null;
        for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); modPath == null && d != null; d = d.Parent)
            if (File.Exists(Path.Combine(d.FullName, "bin/Mods/DorviNor/ModInfo.xml"))) modPath = Path.Combine(d.FullName, "bin/Mods/DorviNor");
        ModManager.LoadMod(modPath ?? throw new DirectoryNotFoundException("No mod folder: build src/ or pass the folder"));

        var model = new GameObject("gunPistol");
        new GameObject("WeaponMesh").transform.SetParent(model.transform);
        DataLoader.assets["#Items/Weapons/gunPistol.prefab"] = model;
        var item = new ItemClass { Name = "gunPistol" };
        item.Properties.SetValue("Meshfile", "#Items/Weapons/gunPistol.prefab");
        ItemClass.list.Add(item);
        var world = GameManager.Instance.World = new World();
        var player = new GameObject("Player").AddComponent<EntityPlayerLocal>();
        player.RootTransform = player.transform;
        player.inventory = new Inventory(player);
        world.SpawnEntityInWorld(player);
        player.inventory.SetItem(0, ItemClass.GetItem("gunPistol"), 1);

        bool quit = false;
        Application.quitting += () => quit = true;
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine("> " + line);
            SdtdConsole.Instance.ExecuteSync(line, null);
        }
    }
}
