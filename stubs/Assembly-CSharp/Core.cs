// Stand-in for the game (Assembly-CSharp): mods, console, Log, network loopback, GameManager core, streams.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
public partial class Mod { public string Name, DisplayName, Version, Path; public List<Assembly> Assemblies = new(); }
public static class ModManager
{
    public static List<Mod> Mods = new();
    public static Mod LoadMod(string _path)
    {
        var xml = XElement.Load(System.IO.Path.Combine(_path, "ModInfo.xml"));
        string V(string _n) => xml.Element(_n)?.Attribute("value")?.Value;
        var mod = new Mod { Name = V("Name"), DisplayName = V("DisplayName"), Version = V("Version"), Path = System.IO.Path.GetFullPath(_path) };
        Mods.Add(mod);
        foreach (var dll in Directory.GetFiles(_path, "*.dll"))
        {
            var asm = Assembly.LoadFrom(dll);
            mod.Assemblies.Add(asm);
            foreach (var t in GetTypes(asm).Where(t => typeof(IModApi).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
                try { ((IModApi)Activator.CreateInstance(t)).InitMod(mod); } catch (Exception e) { Log.Exception(e); }
        }
        Log.Out($"[MODS] Loaded mod {mod.Name} {mod.Version} from {mod.Path}");
        return mod;
    }
    public static Type[] GetTypes(Assembly _asm) { try { return _asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } }
    public static Mod GetModForAssembly(Assembly _assembly) => Mods.FirstOrDefault(m => m.Assemblies.Contains(_assembly));
}
public static partial class Log
{
    public static List<string> Lines = new();
    static void Write(string _line) { Lines.Add(_line); Console.WriteLine(_line); }
    public static void Out(string _s) => Write("INF " + _s);
    public static void Warning(string _s) => Write("WRN " + _s);
    public static void Error(string _s) => Write("ERR " + _s);
    public static void Exception(Exception _e) => Write("EXC " + _e);
}
public partial class ClientInfo { public int entityId; }
public partial class CommandSenderInfo { public ClientInfo RemoteClientInfo; }
public abstract partial class ConsoleCmdAbstract
{
    public abstract string[] getCommands();
    public abstract string getDescription();
    public virtual bool AllowedInMainMenu => false;
    public abstract void Execute(List<string> _params, CommandSenderInfo _senderInfo);
}
public partial class SdtdConsole
{
    public static SdtdConsole Instance = new();
    public List<string> output = new();
    public void Output(string _line) { output.Add(_line); Console.WriteLine(_line); }
    public List<string> ExecuteSync(string _command, CommandSenderInfo _senderInfo)
    {
        output = new();
        var words = _command.Split([' '], StringSplitOptions.RemoveEmptyEntries).ToList();
        if (words.Count == 0) return output;
        var cmd = ModManager.Mods.SelectMany(m => m.Assemblies).Append(typeof(SdtdConsole).Assembly).SelectMany(ModManager.GetTypes)
            .Where(t => t.IsSubclassOf(typeof(ConsoleCmdAbstract)) && !t.IsAbstract).Select(t => (ConsoleCmdAbstract)Activator.CreateInstance(t))
            .FirstOrDefault(c => c.getCommands().Any(n => n.EqualsCaseInsensitive(words[0])));
        if (cmd == null) Output($"*** ERROR: unknown command '{words[0]}'");
        else if (!cmd.AllowedInMainMenu && GameManager.Instance.World == null) Output($"*** ERROR: '{words[0]}' can only be run while a game is loaded");
        else try { cmd.Execute(words.Skip(1).ToList(), _senderInfo); } catch (Exception e) { Log.Exception(e); }
        return output;
    }
}
public partial class NetPackageConsoleCmdServer : NetPackage
{
    public string cmd;
    public NetPackageConsoleCmdServer Setup(string _cmd) { cmd = _cmd; return this; }
    public override void read(PooledBinaryReader _reader) => cmd = _reader.ReadString();
    public override void write(PooledBinaryWriter _writer) { base.write(_writer); _writer.Write(cmd); }
    public override void ProcessPackage(World _world, GameManager _callbacks) => SdtdConsole.Instance.ExecuteSync(cmd, new CommandSenderInfo());
    public override int GetLength() => cmd.Length + 1;
}
public abstract partial class NetPackage
{
    public abstract void read(PooledBinaryReader _reader);
    public virtual void write(PooledBinaryWriter _writer) {}
    public abstract void ProcessPackage(World _world, GameManager _callbacks);
    public abstract int GetLength();
}
public static class NetPackageManager { public static T GetPackage<T>() where T : NetPackage, new() => new(); }
public partial class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> { public static T Instance = new GameObject(typeof(T).Name).AddComponent<T>(); }
public partial class ConnectionManager : SingletonMonoBehaviour<ConnectionManager>
{
    public bool IsServer = true, IsSinglePlayer = true;
    /// <summary>
    /// In this stub the package never leaves the process: it is written to bytes, read back into a
    /// fresh instance of the same type and processed at once, with IsServer forced to true during
    /// ProcessPackage and then restored. The game's connection manager instead sends it over the
    /// network to the server.
    /// </summary>
    public void SendToServer(NetPackage _package, bool _flush = false)
    {
        var copy = (NetPackage)Activator.CreateInstance(_package.GetType());
        copy.read(new PooledBinaryReader(new MemoryStream(Bytes(_package))));
        bool wasServer = IsServer;
        IsServer = true;
        copy.ProcessPackage(GameManager.Instance.World, GameManager.Instance);
        IsServer = wasServer;
    }
    /// <summary>
    /// Sending to clients only logs the package type and its serialized size in this stub, and the
    /// filtering arguments are ignored; the game transmits the package to connected clients.
    /// </summary>
    public void SendPackage(NetPackage _package, bool _onlyClientsAttachedToAnEntity = false, int _attachedToEntityId = -1, int _allButAttachedToEntityId = -1) => Log.Out($"{_package.GetType().Name} sent to clients ({Bytes(_package).Length} bytes)");
    public void SendToClientsOrServer(NetPackage _package) { if (IsServer) SendPackage(_package); else SendToServer(_package); }
    static byte[] Bytes(NetPackage _package) { var ms = new MemoryStream(); _package.write(new PooledBinaryWriter(ms)); return ms.ToArray(); }
}
public partial class GameManager { public static GameManager Instance = new GameObject("GameManager").AddComponent<GameManager>(); public static bool IsDedicatedServer; public World World; }
public partial class World { public bool IsRemote() => !ConnectionManager.Instance.IsServer; }
public static class ThreadManager { public static void StartCoroutine(IEnumerator _e) => MonoBehaviour.RunCoroutine(_e); }
public static class EnumUtils
{
    public static T Parse<T>(string _name, bool _ignoreCase = false) where T : struct => (T)Enum.Parse(typeof(T), _name, _ignoreCase);
    public static bool TryParse<T>(string _name, out T _result, bool _ignoreCase = false) where T : struct => Enum.TryParse(_name, _ignoreCase, out _result);
}
public static class CoreExtensions
{
    public static bool EqualsCaseInsensitive(this string _s, string _other) => string.Equals(_s, _other, StringComparison.OrdinalIgnoreCase);
}
public static class StreamUtils
{
    public static void Write(BinaryWriter _bw, Vector3 _v) { _bw.Write(_v.x); _bw.Write(_v.y); _bw.Write(_v.z); }
    public static void Write(BinaryWriter _bw, Vector3i _v) { _bw.Write(_v.x); _bw.Write(_v.y); _bw.Write(_v.z); }
    public static void Write(BinaryWriter _bw, Color _c) { _bw.Write(_c.r); _bw.Write(_c.g); _bw.Write(_c.b); _bw.Write(_c.a); }
    public static Vector3 ReadVector3(BinaryReader _br) => new(_br.ReadSingle(), _br.ReadSingle(), _br.ReadSingle());
    public static Vector3i ReadVector3i(BinaryReader _br) => new(_br.ReadInt32(), _br.ReadInt32(), _br.ReadInt32());
    public static Color ReadColor(BinaryReader _br) => new(_br.ReadSingle(), _br.ReadSingle(), _br.ReadSingle(), _br.ReadSingle());
}
