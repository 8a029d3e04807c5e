/*
 * Hides the mod loader's own settings pages from the settings data feed while leaving individual
 * mods' settings visible. Once the engine is ready, setup finds the ModLoaderSettings and
 * ModSettings setting components in a loaded assembly named ResoniteModLoader. It then adds
 * postfixes to two SettingsDataFeed methods. `hiddenTypes` is filled by `Apply` and read by both
 * postfixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.NET.Common;
using BepisResoniteWrapper;
using FrooxEngine;
using HarmonyLib;

namespace HideRMLMenu;

[BepInPlugin("quanerex.HideRMLMenu", "HideRMLMenu", "0.1.1")]
[BepInDependency("ResoniteModding.BepInExResoniteShim")]
[BepInDependency("ResoniteModding.BepisResoniteWrapper")]
public sealed class Plugin : BasePlugin
{
	public override void Load()
	{
		if (Engine.Current?.IsReady == true) {
			OnEngineReady();
		} else {
			// The handler unsubscribes itself on entry, so setup is not repeated by later raises
			// of the hook.
			ResoniteHooks.OnEngineReady += OnEngineReady;
		}
	}

	private void OnEngineReady()
	{
		ResoniteHooks.OnEngineReady -= OnEngineReady;
		try {
			Log.LogInfo(MenuPatches.Apply(HarmonyInstance)
				? "RML menu hiding enabled. Individual mod settings are preserved."
				: "No RML menu types found. No patches applied.");
		} catch (Exception exception) {
			// Removes any patch this instance already applied, so a failure partway through does
			// not leave only one postfix active.
			HarmonyInstance.UnpatchSelf();
			Log.LogError($"Failed to hide the RML menu. Plugin patches removed: {exception}");
		}
	}
}

internal static class MenuPatches
{
	private const string Category = "ResoniteModLoader";

	internal static bool Apply(Harmony harmony)
	{
		// `OfType` drops types the assembly lacks, and only `SettingComponent` subclasses are
		// kept.
		hiddenTypes = [.. AppDomain.CurrentDomain.GetAssemblies()
			.Where(assembly => assembly.GetName().Name == Category)
			.SelectMany(assembly => new[]
			{
				assembly.GetType("ResoniteModLoader.ModLoaderSettings", false),
				assembly.GetType("ResoniteModLoader.ModSettings", false)
			}).OfType<Type>().Where(type => typeof(SettingComponent).IsAssignableFrom(type))];
		if (hiddenTypes.Length == 0) {
			return false;
		}

		// Throwing here lands in `OnEngineReady`'s catch, which unpatches.
		MethodInfo category = AccessTools.DeclaredMethod(typeof(SettingsDataFeed), "GenerateCategory", [typeof(SettingCategoryInfo), typeof(IReadOnlyList<string>)])
			?? throw new MissingMethodException("SettingsDataFeed.GenerateCategory");
		MethodInfo enumerate = AccessTools.DeclaredMethod(typeof(SettingsDataFeed), "Enumerate", [typeof(IReadOnlyList<string>), typeof(IReadOnlyList<string>), typeof(string), typeof(object)])
			?? throw new MissingMethodException("SettingsDataFeed.Enumerate");
		harmony.Patch(category, postfix: new HarmonyMethod(typeof(MenuPatches), nameof(AfterCategory)));
		harmony.Patch(enumerate, postfix: new HarmonyMethod(typeof(MenuPatches), nameof(AfterEnumerate)));
		return true;
	}

	private static List<Type> CategoryTypes()
	{
		var types = new List<Type>();
		Settings.GetSettingTypesInCategory(Category, types);
		return types;
	}

	private static Type[] hiddenTypes = [];

	private static void AfterEnumerate(IReadOnlyList<string> path, ref IAsyncEnumerable<DataFeedItem> __result)
	{
		// Only the category's top-level listing is filtered, and deeper paths pass through
		// unchanged.
		if (path.Count != 1 || path[0] != Category) {
			return;
		}
		var types = CategoryTypes();
		// Items are matched by type name, so a name stays visible whenever a non-hidden type in
		// the category shares it.
		var names = hiddenTypes.Select(type => type.Name)
			.Where(name => !types.Any(type => type.Name == name && !hiddenTypes.Contains(type)))
			.ToHashSet(StringComparer.Ordinal);
		// Drops groups keyed by a hidden name and any item whose first grouping parameter is one.
		__result = __result.Where(item =>
			(item is not DataFeedGroup || !names.Contains(item.ItemKey)) &&
			(item.GroupingParameters is not { Count: > 0 } parameters || !names.Contains(parameters[0])));
	}

	/// <summary>
	/// `All` is true for an empty type list, so a category with no setting types is removed as
	/// well.
	/// </summary>
	private static void AfterCategory(SettingCategoryInfo info, ref DataFeedItem __result)
	{
		// The category leaves the root only when nothing in it would stay visible.
		if (info.Name == Category && CategoryTypes().All(hiddenTypes.Contains)) {
			__result = null;
		}
	}
}
