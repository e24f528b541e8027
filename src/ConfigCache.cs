public partial class ConfigCache : Singleton<ConfigCache> {
	/// <summary>
	/// Keyed by PanelName_BtnName_State. For example, panel Main, button Door and state 2 give
	/// Main_Door_2, and TryGetResponse callers must build the same string.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, ResponseCOData> responses =
		new System.Collections.Generic.Dictionary<string, ResponseCOData>();

	/// <summary>
	/// Keyed by PanelName alone, so each panel name may appear only once in the table.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, PanelCOData> panels =
		new System.Collections.Generic.Dictionary<string, PanelCOData>();

	private System.Collections.Generic.Dictionary<string, ItemCOData> items = new
		System.Collections.Generic.Dictionary<string, ItemCOData>();

	/// <summary>
	/// Keyed by ComposedItem rather than Id, so a formula is found by the item it produces.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, FormulaCOData> formulas = new
		System.Collections.Generic.Dictionary<string, FormulaCOData>();

	private System.Collections.Generic.Dictionary<string, PuzzleCOData> puzzles = new
    System.Collections.Generic.Dictionary<string, PuzzleCOData>();

	/// <summary>
	/// Keyed by PanelName_BtnName. GetPuzzleButtonsByGroup scans these values by PuzzleId instead.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, PuzzleBtnCOData> puzzleButtons =
    new System.Collections.Generic.Dictionary<string, PuzzleBtnCOData>();

	/// <summary>
	/// This is a list, not a set, so a repeated PanelName_ObjName pair stays as a repeated entry.
	/// </summary>
	private System.Collections.Generic.List<string> onceEffectKeys = new
    System.Collections.Generic.List<string>();

	/// <summary>
	/// Every table is filled eagerly when the instance is constructed. Dictionary.Add throws
	/// ArgumentException on a repeated key, so one duplicate row in any table stops construction
	/// inside that loader.
	/// </summary>
	public ConfigCache() {
		LoadResponses();

		LoadPanels();

		LoadItems();

		LoadFormulas();

		LoadPuzzles();

		LoadPuzzleButtons();

		LoadOnceEffects();
	}

	private void
	LoadOnceEffects() {
		OnceEffectCO config = Singleton<AssetLoader>.Instance.Load<OnceEffectCO>("Config/OnceEffectCO");

		foreach (OnceEffectCOData data in config.dataArray) {
			string key = data.PanelName + "_" + data.ObjName;
			onceEffectKeys.Add(key);
		}
	}

	private void
	LoadPuzzleButtons() {
		PuzzleBtnCO config = Singleton<AssetLoader>.Instance.Load<PuzzleBtnCO>("Config/PuzzleBtnCO");

		foreach (PuzzleBtnCOData data in config.dataArray) {
			string key = data.PanelName + "_" + data.BtnName;
			puzzleButtons.Add(key, data);

			// The directory gets a trailing slash so callers can append a file name; for example,
			// Sprites/Lock becomes Sprites/Lock/. The row is already in the dictionary, but it is
			// the same object, so lookups see the change. A null SpriteDir throws here.
			if (!data.SpriteDir.EndsWith("/")) {
        data.SpriteDir += "/";
      }
		}
	}

	private void
	LoadResponses() {
		ResponseCO config = Singleton<AssetLoader>.Instance.Load<ResponseCO>("Config/ResponseCO");

		foreach (ResponseCOData data in config.dataArray) {
			responses.Add(data.PanelName + "_" + data.BtnName + "_" + data.State, data);
		}
	}

	private void
	LoadPanels() {
		PanelCO config = Singleton<AssetLoader>.Instance.Load<PanelCO>("Config/PanelCO");

		foreach (PanelCOData data in config.dataArray) {
			panels.Add(data.PanelName, data);
		}
	}

	private void
	LoadPuzzles() {
		PuzzleCO config = Singleton<AssetLoader>.Instance.Load<PuzzleCO>("Config/PuzzleCO");

		foreach (PuzzleCOData data in config.dataArray) {
			puzzles.Add(data.Id, data);
		}
	}

	private void
	LoadItems() {
		ItemCO config = Singleton<AssetLoader>.Instance.Load<ItemCO>("Config/ItemCO");

		foreach (ItemCOData data in config.dataArray) {
			items.Add(data.Id, data);
		}
	}

	private void
	LoadFormulas() {
		FormulaCO config = Singleton<AssetLoader>.Instance.Load<FormulaCO>("Config/FormulaCO");

		foreach (FormulaCOData data in config.dataArray) {
			formulas.Add(data.ComposedItem, data);
		}
	}

	public bool
	TryGetPuzzleButton(string key, out PuzzleBtnCOData data) {
		return puzzleButtons.TryGetValue(key, out data);
	}

	/// <summary>
	/// Scans every button linearly and always yields a new list, which is empty when no button has
	/// that PuzzleId.
	/// </summary>
	public void
	GetPuzzleButtonsByGroup(string puzzleId, out System.Collections.Generic.List<PuzzleBtnCOData> result) {
		result = new System.Collections.Generic.List<PuzzleBtnCOData>();

		foreach (PuzzleBtnCOData data in puzzleButtons.Values) {
			if (data.PuzzleId == puzzleId) {
				result.Add(data);
			}
		}
	}

	public bool
	TryGetResponse(string key, out ResponseCOData data) {
		return responses.TryGetValue(key, out data);
	}

	public bool
	TryGetPanel(string key, out PanelCOData data) {
		return panels.TryGetValue(key, out data);
	}

	/// <summary>
	/// Loads the asset on each call instead of caching it, and hands back the asset's own array.
	/// </summary>
	public MessageCOData[]
	GetMessages() {
		return Singleton<AssetLoader>.Instance.Load<MessageCO>("Config/MessageCO").dataArray;
	}

	public bool
	TryGetItem(string key, out ItemCOData data) {
		return items.TryGetValue(key, out data);
	}

	public bool
	TryGetFormula(string key, out FormulaCOData data) {
		return formulas.TryGetValue(key, out data);
	}

	public bool
	TryGetPuzzle(string key, out PuzzleCOData data) {
		return puzzles.TryGetValue(key, out data);
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by callers alter the cache itself.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, PanelCOData>
	GetPanels() {
		return panels;
	}

	public System.Collections.Generic.Dictionary<string, PuzzleCOData>
	GetPuzzles() {
		return puzzles;
	}

	/// <summary>
	/// This is also the live list, shared between callers and the cache.
	/// </summary>
	public System.Collections.Generic.List<string>
	GetOnceEffectKeys() {
		return onceEffectKeys;
	}
}
