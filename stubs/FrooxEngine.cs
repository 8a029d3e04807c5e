// Stand-in for the game's engine, started with the setting types that the loaded mods offer.
using System.Reflection;
using BepisResoniteWrapper;

namespace FrooxEngine;

public class Engine
{
	public static Engine Current;
	/// <summary>
	/// Fixed true here; the real engine reports false until startup completes.
	/// </summary>
	public bool IsReady = true;
	internal Type[] SettingTypes;

	public static void Start(params Type[] settingTypes)
	{
		Current = new() { SettingTypes = settingTypes };
		ResoniteHooks.EngineReady();
	}
}

public abstract class SettingComponent;

public class SettingCategoryInfo(string Name) : Attribute
{
	public readonly string Name = Name;
}

public static class Settings
{
	public static void GetSettingTypesInCategory(string category, List<Type> types) =>
		types.AddRange(Engine.Current.SettingTypes.Where(type => type.GetCustomAttribute<SettingCategoryInfo>().Name == category));
}

public class DataFeedItem
{
	public string ItemKey;
	public IReadOnlyList<string> GroupingParameters;
}

public class DataFeedGroup : DataFeedItem;

public class SettingsDataFeed
{
	public IAsyncEnumerable<DataFeedItem> Enumerate(IReadOnlyList<string> path, IReadOnlyList<string> groupKeys, string searchPhrase, object viewData)
	{
		var types = new List<Type>();
		if (path.Count == 0) {
			return Engine.Current.SettingTypes.Select(type => type.GetCustomAttribute<SettingCategoryInfo>()).Distinct()
				.Select(info => GenerateCategory(info, path)).OfType<DataFeedItem>().ToAsyncEnumerable();
		}
		Settings.GetSettingTypesInCategory(path[0], types);
		return types.Where(type => path.Count == 1 || type.Name == path[1]).SelectMany(type => type.GetFields()
			.Select(field => new DataFeedItem { ItemKey = field.Name, GroupingParameters = [type.Name] })
			.Prepend(new DataFeedGroup { ItemKey = type.Name })).ToAsyncEnumerable();
	}

	public DataFeedItem GenerateCategory(SettingCategoryInfo info, IReadOnlyList<string> path) => new() { ItemKey = info.Name };
}
