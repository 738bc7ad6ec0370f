/*
 * Adds an inventory component to each configured stand prefab. Names from StandPrefabNames are
 * resolved through ZNetScene and missing prefabs dropped; ArmorStand objects get an
 * ArmorStandInventory, otherwise ItemStand objects get an ItemStandInventory, and the created
 * components are returned.
 */
namespace ZenItemStands;

internal static class Startup
{
	public static List<StandInventory> InitPrefabs()
	{
		Info("Initializing Prefabs");

		return Init(
			Configs.StandPrefabNames.Value.Select(ZNetScene.instance.GetPrefab)
				.Where(p => p != null));
	}

	public static List<StandInventory> Init(IEnumerable<GameObject> gameObjects)
	{
		var results = new List<StandInventory>();

		foreach (var obj in gameObjects)
		{
			Info($"Initializing: {obj.name}");
			// ArmorStand is tried first, so an object carrying both components gets only an
			// ArmorStandInventory.
			if (!results.AddTo<ArmorStand>(obj) && !results.AddTo<ItemStand>(obj))
			{
				Error($"{obj.name} is not ArmorStand or ItemStand");
			}
		}

		return results;
	}

	private static bool AddTo<T>(this List<StandInventory> standInventories, GameObject obj) where T : Component
	{
		var result = obj.GetComponent<T>();
		// Unity's boolean conversion treats a missing component as false, so such objects fall
		// through to the next type.
		if (!result) return false;

		switch (result)
		{
			case ArmorStand:
				standInventories.Add(AddInv<ArmorStandInventory>(obj));
				break;
			case ItemStand:
				standInventories.Add(AddInv<ItemStandInventory>(obj));
				break;
			default:
				throw new Exception($"Unknown component type: {result.GetType()}");
		}
        
		return true;
	}

	private static T AddInv<T>(GameObject targetObject) where T : StandInventory
	{
		var inventory = targetObject.AddComponent<T>();
		Plugin.Instance.HotLoad.Track(inventory); //Hot load is what calls Awake() so we track here for hot loading
		return inventory;
	}
}
