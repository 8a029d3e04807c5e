// Stand-in for the hosts of the plug-in: BepInEx, its Resonite wrapper and HarmonyX's UnpatchSelf.
using System.Reflection;
using HarmonyLib;

namespace BepInEx
{
	public class BepInPlugin(string GUID, string Name, string Version) : Attribute
	{
		public readonly string GUID = GUID, Name = Name, Version = Version;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BepInDependency(string GUID) : Attribute
	{
		public readonly string GUID = GUID;
	}

	public class Logger
	{
		public void LogInfo(string line) => Console.WriteLine(line);

		/// <summary>
		/// Errors are written to the console just like info lines, with no level shown, whereas a
		/// BepInEx log source marks each line with its level.
		/// </summary>
		public void LogError(string line) => Console.WriteLine(line);
	}
}

namespace BepInEx.NET.Common
{
	public abstract class BasePlugin
	{
		public readonly Logger Log = new();
		public Harmony HarmonyInstance => field ??= new(GetType().GetCustomAttribute<BepInPlugin>().GUID);

		public abstract void Load();
	}
}

namespace BepisResoniteWrapper
{
	public static class ResoniteHooks
	{
		public static event Action OnEngineReady;

		internal static void EngineReady() => OnEngineReady?.Invoke();
	}
}

namespace HarmonyLib
{
	public static class HarmonyExtensions
	{
		public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
	}
}
