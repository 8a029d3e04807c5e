/*
 * Runs the plug-in against the stub engine, then prints two lines: the settings feed's root, and
 * the ResoniteModLoader category, each as a bracketed path followed by its item keys.
 */
#:project ../src/HideRMLMenu.csproj
#:project ../stubs/ResoniteModLoader/ResoniteModLoader.csproj
#:property PublishAot=false
// Plays the host: loads the plug-in, then starts the engine.
using FrooxEngine;
using HideRMLMenu;
using ResoniteModLoader;

new Plugin().Load();
Engine.Start(typeof(ModLoaderSettings), typeof(ModSettings), typeof(OtherModSettings));
Print();
Print("ResoniteModLoader");

// An empty path asks the feed for its root, which lists category names. A single element lists
// that category's pages and their fields.
static void Print(params string[] path) =>
	Console.WriteLine($"[{string.Join("/", path)}] " + string.Join(", ", new SettingsDataFeed().Enumerate(path, [], null, null).ToBlockingEnumerable().Select(item => item.ItemKey)));

/// <summary>
/// Shares the loader's category, so the category still has a page that the plug-in leaves visible.
/// </summary>
[SettingCategoryInfo("ResoniteModLoader")]
public class OtherModSettings : SettingComponent
{
	public bool Enabled;
}
