/*
 * Tests the mod's console commands and its Harmony setup. Hold builds a world whose local player
 * holds an item made from a given model, and HoldWeaponMesh adds a WeaponMesh child at a chosen
 * local position and returns the copy found in the held item. Commands run synchronously through
 * SdtdConsole. Results are read from the returned lines, or, for warnings, from the last line of
 * Log.Lines. A test that clears World acts as if the game were at the main menu.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using Xunit;

[Collection("Mod")]
public class ConsoleTests
{
    // The game's part: a world whose local player holds an item with that model (or nothing).
    static GameObject Hold(GameObject _model)
    {
        GameManager.Instance.World = new World();
        var player = new GameObject("Player").AddComponent<EntityPlayerLocal>();
        player.RootTransform = player.transform;
        player.inventory = new Inventory(player);
        GameManager.Instance.World.SpawnEntityInWorld(player);
        // With no model the player stays empty-handed, which the missing-item warnings rely on.
        if (_model == null) return null;
        DataLoader.assets["#Items/" + _model.name] = _model;
        var item = new ItemClass { Name = _model.name };
        item.Properties.SetValue("Meshfile", "#Items/" + _model.name);
        ItemClass.list.Add(item);
        player.inventory.SetItem(0, ItemClass.GetItem(_model.name), 1);
        // The held object is an instance of the model, which the warnings below show as
        // "stick(Clone)".
        return player.inventory.GetHoldingItemTransform().gameObject;
    }

    internal static Transform HoldWeaponMesh(Vector3 _pos)
    {
        // ItemClass.list.Count in the name gives each call a new model and item.
        var model = new GameObject("gun" + ItemClass.list.Count);
        var mesh = new GameObject("WeaponMesh").transform;
        mesh.SetParent(model.transform);
        mesh.localPosition = _pos;
        // The search runs in the held instance, so the returned transform is the copy's WeaponMesh
        // and not the local mesh.
        return Hold(model).transform.FindInChilds("WeaponMesh");
    }

    static List<string> Run(string _line) => SdtdConsole.Instance.ExecuteSync(_line, null);

    [Fact]
    public void ModLoadsAndPatchesEveryPatchClass()
    {
        var mod = ModManager.GetModForAssembly(typeof(Harmony.DorviNorInit).Assembly);
        Assert.Equal(("DorviNor", "1.0.0"), (mod.Name, mod.Version));
        var all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;
        // Collects every Prefix, Postfix, Transpiler and Finalizer declared on a type marked
        // HarmonyPatch in the mod assembly.
        var wanted = typeof(Harmony.DorviNorInit).Assembly.GetTypes().Where(t => t.IsDefined(typeof(HarmonyPatch)))
            .SelectMany(t => t.GetMethods(all)).Where(m => m.Name is "Prefix" or "Postfix" or "Transpiler" or "Finalizer");
        // Keeps only patches applied under the owner id "Harmony.DorviNorInit".
        var patched = HarmonyLib.Harmony.GetAllPatchedMethods().Select(HarmonyLib.Harmony.GetPatchInfo)
            .SelectMany(i => i.Prefixes.Concat(i.Postfixes).Concat(i.Transpilers).Concat(i.Finalizers))
            .Where(p => p.owner == "Harmony.DorviNorInit").Select(p => p.PatchMethod);
        // Any method that was not applied remains after Except, and its class name appears in the
        // failure.
        Assert.Empty(wanted.Except(patched).Select(m => m.DeclaringType.FullName));
    }

    [Fact]
    public void CopyPosPrintsAndCopiesWeaponMeshPosition()
    {
        HoldWeaponMesh(new Vector3(0.25f, -1.5f, 2f));
        Assert.Equal(new[] { "X(0.25) Y(-1.5) Z(2)", "Position copied to the clipboard." }, Run("copypos"));
        // The clipboard gets a Vector3(...) expression, while the console line prints X, Y and Z
        // separately.
        Assert.Equal("Vector3(0.25, -1.5, 2)", System.Windows.Forms.Clipboard.GetText());
    }

    [Fact]
    public void MoveMovesWeaponMeshOnEachAxis()
    {
        var mesh = HoldWeaponMesh(new Vector3(1f, 2f, 3f));
        // Each move adds to the local position, and the alias m and upper case are accepted:
        // 1+0.5, 2-1 and 3+2 give (1.5, 1, 5).
        Run("move x 0.5");
        Run("m y -1");
        Run("MOVE z 2");
        Assert.Equal((1.5f, 1f, 5f), (mesh.localPosition.x, mesh.localPosition.y, mesh.localPosition.z));
    }

    [Fact]
    public void QuitQuitsTheGameFromTheMainMenu()
    {
        // A null World stands for the main menu.
        GameManager.Instance.World = null;
        bool quit = false;
        Application.quitting += () => quit = true;
        Assert.Equal(new[] { "Quitting game..." }, Run("q"));
        Assert.True(quit);
    }

    [Fact]
    public void MoveAndCopyPosAreRefusedInTheMainMenu()
    {
        GameManager.Instance.World = null;
        Assert.Contains("can only be run", Run("move x 1").Single());
        Assert.Contains("can only be run", Run("copypos").Single());
    }

    [Fact]
    public void CommandsWarnWithoutHeldItemOrWeaponMesh()
    {
        Hold(null);
        Run("copypos");
        // Warnings are logged with a WRN prefix rather than returned as lines, so the last log
        // line is checked.
        Assert.Equal("WRN You must be holding an item to run this command.", Log.Lines.Last());
        Run("move x 1");
        Assert.Equal("WRN You must be holding an item to run this command.", Log.Lines.Last());
        Hold(new GameObject("stick"));
        Run("copypos");
        Assert.Equal("WRN Transform 'WeaponMesh' was not found on 'stick(Clone)'.", Log.Lines.Last());
        Run("m z 1");
        // copypos says "on" and move says "in", so each message is checked separately.
        Assert.Equal("WRN Transform 'WeaponMesh' was not found in 'stick(Clone)'.", Log.Lines.Last());
    }

    [Fact]
    public void MoveWarnsOnMissingParameters()
    {
        var mesh = HoldWeaponMesh(new Vector3(1f, 2f, 3f));
        Run("move");
        Assert.Equal("WRN Invalid number of arguments, you must provide only one number as a parameter.", Log.Lines.Last());
        // Clearing the log lets Single prove that "move x" logs exactly one warning; the x
        // position stays unchanged at 1.
        Log.Lines.Clear();
        Run("move x");
        Assert.Equal("WRN Invalid number of arguments, you must provide only one number as a parameter.", Log.Lines.Single());
        Assert.Equal(1f, mesh.localPosition.x);
    }
}
