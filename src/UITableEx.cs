using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of cells made from cellTemplate, one a data item.
/// </summary>
public class UITableEx : MonoBehaviour
{
	public UITableCellEx cellTemplate;

	public float cellHeight = 100f;

	private List<object> datas = new List<object>();

	private readonly List<UITableCellEx> cells = new List<UITableCellEx>();

	public void Configure(List<object> datas)
	{
		this.datas = datas;
	}

	/// <summary>
	/// Makes the cells that are missing, named by index, and configures each with its item.
	/// </summary>
	public void UpdateTable()
	{
		for (int i = 0; i < this.datas.Count; ++i)
		{
			if (i == this.cells.Count)
			{
				GameObject cell = (GameObject)Object.Instantiate(this.cellTemplate.gameObject);
				cell.name = i.ToString();
				cell.transform.parent = base.transform;
				cell.transform.localPosition = new Vector3(0f, -this.cellHeight * i, 0f);
				cell.transform.localScale = Vector3.one;
				NGUITools.SetActive(cell, true);
				this.cells.Add(cell.GetComponent<UITableCellEx>());
			}
			this.cells[i].Configure(this.datas[i]);
		}
	}

	public void ClearCells()
	{
		foreach (UITableCellEx cell in this.cells)
		{
			Object.Destroy(cell.gameObject);
		}
		this.cells.Clear();
	}
}
