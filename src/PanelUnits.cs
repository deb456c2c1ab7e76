/// <summary>
/// Shows the units of one group as a list of buttons and slides the panel in or out by game mode.
/// SelectUnitGroup clears the current selection, destroys the old buttons and rebuilds them from
/// UnitInfoManager, sorted by groupOrder. Each button calls back into SelectUnit, which hands the
/// id to UnitManager. UpdatePanel repeats the build for the stored group, so lock and cost changes
/// show up.
/// </summary>
public class PanelUnits : UnityEngine.MonoBehaviour 
{
	public UnityEngine.Transform rootUnitItems;
	public UnityEngine.GameObject prefabUnitItem;
	public UnityEngine.RectTransform rectTransform;
	private int curGroup = 0;
	private System.Collections.Generic.List<UnityEngine.GameObject> unitList = new System.Collections.Generic.List<UnityEngine.GameObject>();
	
	private void Awake()
	{
		// The prefab is a template in the scene. It stays hidden, and only its clones are
		// activated.
		prefabUnitItem.SetActive(false);
	}

	private void Start () 
	{
	}
	
	private void Update()
	{
		// Slides toward y 0 in prepare mode and toward y 240 otherwise, at 200 units per second.
		// The full trip of 240 therefore takes 1.2 seconds.
		float targetY = GameData.instance.GetGameMode() == GameMode.prepare ? 0 : 240;
		UnityEngine.Vector2 anchoredPosition = rectTransform.anchoredPosition;
		anchoredPosition.y = UnityEngine.Mathf.MoveTowards(anchoredPosition.y, targetY, UnityEngine.Time.deltaTime * 200f);
		rectTransform.anchoredPosition = anchoredPosition;
	}

	public void SelectUnitGroup(int group)
	{
		curGroup = group;
		// Changing group drops any pending placement before the buttons are replaced.
		UnitManager.instance.SetSelectUnit(string.Empty);
		
		var units = UnitInfoManager.instance.items.FindAll(f => f.group == group);
		
		foreach(var unit in unitList)
		{
			Destroy(unit);
		}
		
		unitList.Clear();
		
		// Ascending groupOrder. List.Sort is unstable, so units with equal groupOrder may come out
		// in any order.
		units.Sort(UnitInfoCompare);
		
		foreach(var unit in units)
		{
			var unitItem = Instantiate(prefabUnitItem);
			unitItem.transform.SetParent(rootUnitItems, false);
			unitItem.GetComponent<PanelUnitItem>().Init(unit.id, this);
			unitItem.SetActive(true);
			unitList.Add(unitItem);
		}
		
		Tutorial.instance.Show();
	}
	
	private int UnitInfoCompare(UnitInfo x, UnitInfo y)
	{
		if (x.groupOrder > y.groupOrder)
		{
			return 1;
		}
		else if (x.groupOrder < y.groupOrder)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}

	public void SelectUnit(string unitId)
	{
		UnitManager.instance.SetSelectUnit(unitId);
	}
	
	/// <summary>
	/// Rebuilds the last chosen group, which starts at 0 if none was chosen. This also clears the
	/// current selection.
	/// </summary>
	public void UpdatePanel()
	{
		SelectUnitGroup(curGroup);
	}
}
