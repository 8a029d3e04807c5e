// Stand-in for the mod loader: its own two settings pages, in its category.
using FrooxEngine;

namespace ResoniteModLoader;

[SettingCategoryInfo("ResoniteModLoader")]
public class ModLoaderSettings : SettingComponent
{
	public bool DebugMode;
}

[SettingCategoryInfo("ResoniteModLoader")]
public class ModSettings : SettingComponent
{
	public bool ShowModSettings;
}
