using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the mod once, from the folder its DLL was built into (CodeBase: xunit runs a shadow copy), as the game loads it at start.
public class ModFixture
{
    public static readonly string ModPath = Path.GetDirectoryName(new System.Uri(typeof(Harmony.DorviNorInit).Assembly.CodeBase).LocalPath);
    public readonly Mod Mod = ModManager.LoadMod(ModPath);
}

[CollectionDefinition("Mod")]
public class ModCollection : ICollectionFixture<ModFixture> { }
