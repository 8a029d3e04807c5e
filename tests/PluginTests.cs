/*
 * Checks which ResoniteModLoader pages the plug-in leaves in the settings feed. Each test restarts
 * the stub engine with a chosen set of setting types and compares the feed's item keys, where each
 * page's name comes before its fields.
 */
using FrooxEngine;
using HideRMLMenu;
using ResoniteModLoader;
using Xunit;

namespace Tests;

public class PluginTests
{
	[SettingCategoryInfo("ResoniteModLoader")]
	public class OtherMod : SettingComponent
	{
		public int Volume;
	}

	/// <summary>
	/// Has the same name as the loader's ModSettings but is a different type with no fields.
	/// </summary>
	[SettingCategoryInfo("ResoniteModLoader")]
	public class ModSettings : SettingComponent;

	[SettingCategoryInfo("Audio")]
	public class Audio : SettingComponent;

	// Patches are process-wide: the host loads the plug-in once, before any engine start.
	static PluginTests() => new Plugin().Load();

	/// <summary>
	/// The loader's own two pages, which the category listing is expected to drop.
	/// </summary>
	private static readonly Type[] Loader = [typeof(ModLoaderSettings), typeof(ResoniteModLoader.ModSettings)];

	/// <summary>
	/// Only the path matters to the stub feed, so the group keys are left empty and the search and
	/// view data are null.
	/// </summary>
	private static string[] Keys(params string[] path) =>
		[.. new SettingsDataFeed().Enumerate(path, [], null, null).ToBlockingEnumerable().Select(item => item.ItemKey)];

	[Fact]
	public void StartHidesTheModLoaderPagesAndKeepsOtherSettings()
	{
		Engine.Start([.. Loader, typeof(OtherMod)]);
		Assert.Equal(["OtherMod", "Volume"], Keys("ResoniteModLoader"));
		// Asking for the page by its name still lists it, since only the category listing drops
		// it.
		Assert.Equal(["ModSettings", "ShowModSettings"], Keys("ResoniteModLoader", "ModSettings"));
		// A hidden name that another setting shares stays visible.
		Engine.Start([.. Loader, typeof(ModSettings)]);
		// ModLoaderSettings gives nothing. The loader's ModSettings gives its name and
		// ShowModSettings, and this class's ModSettings gives its name alone.
		Assert.Equal(["ModSettings", "ShowModSettings", "ModSettings"], Keys("ResoniteModLoader"));
	}

	[Fact]
	public void RootDropsTheCategoryOnlyWhenEveryTypeInItIsHidden()
	{
		Engine.Start([.. Loader, typeof(Audio)]);
		// Every type in ResoniteModLoader is hidden here, so the root lists only Audio.
		Assert.Equal(["Audio"], Keys());
		Engine.Start([.. Loader, typeof(OtherMod), typeof(Audio)]);
		Assert.Equal(["ResoniteModLoader", "Audio"], Keys());
	}
}
