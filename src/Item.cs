/*
 * Places a grid cell in world space and switches which of its two textures is visible.
 * CreatePotItem instantiates a prefab under a parent and returns its Item component.
 */
using System;
using UnityEngine;

public class Item : MonoBehaviour
{
	public UITexture tex1;

	public UITexture tex2;

	private float xOff = -2.5f;

	private float yOff = -4f;

	public int rowIndex;

	public int columnIndex;

	public void UpdatePosition(int rowIndex, int columnIndex)
	{
		this.rowIndex = rowIndex;
		this.columnIndex = columnIndex;
		Vector3 position = new Vector3();
		position.x = this.xOff + 0.6f * columnIndex;
		// Odd rows shift right by 0.25 for a staggered grid: row 1, column 2 lands at x = -2.5 +
		// 1.2 + 0.25 = -1.05 and y = -3.4.
		position.x += ((rowIndex % 2 != 0) ? 0.25f : 0f);
		position.y = this.yOff + 0.6f * rowIndex;
		position.z = 0f;
		base.transform.position = position;
	}

	public static Item CreatePotItem(GameObject obj, GameObject parent)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(obj);
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localScale = Vector3.one;
		return gameObject.GetComponent<Item>();
	}

	public void SetPointType(int type)
	{
		// Types other than 1 or 2 leave both textures as they are.
		if (type == 1)
		{
			NGUITools.SetActive(this.tex1.gameObject, true);
			NGUITools.SetActive(this.tex2.gameObject, false);
		}
		else if (type == 2)
		{
			NGUITools.SetActive(this.tex1.gameObject, false);
			NGUITools.SetActive(this.tex2.gameObject, true);
		}
	}
}
