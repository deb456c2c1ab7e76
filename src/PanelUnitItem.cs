/// <summary>
/// One button in the unit panel: Init reads the unit's record and sprite by id, and a click passes
/// that id back to its PanelUnits for selection.
/// </summary>
public class PanelUnitItem : UnityEngine.MonoBehaviour 
{
	public UnityEngine.UI.Text text;
	private string unitId;
	private PanelUnits panelUnits;
	public UnityEngine.UI.Image image;
	public UnityEngine.GameObject imageBlock;

	public void Init(string unitId, PanelUnits panelUnits)
	{
		this.unitId = unitId;
		this.panelUnits = panelUnits;
		
		var unit = UnitInfoManager.instance.items.Find(f => f.id == unitId);
		
		// Locked units show their unlock price and unlocked units show their placement cost.
		if(unit.isBlock == false)
			text.text = unit.cost.ToString();
		else
			text.text = unit.costUnblock.ToString();

		imageBlock.SetActive(unit.isBlock);
		image.sprite = MenuManager.instance.units.Find(f => f.name == unitId);
		// The lock overlay and the gray tint both follow isBlock, so the two always change
		// together.
		image.color = unit.isBlock ? UnityEngine.Color.gray : UnityEngine.Color.white;
	}

	public void OnClick()
	{
		panelUnits.SelectUnit(unitId);
	}
}
