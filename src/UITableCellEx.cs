using UnityEngine;

/// <summary>
/// A cell of a UITableEx, which shows the data item that Configure gives it.
/// </summary>
public abstract class UITableCellEx : MonoBehaviour
{
	public abstract void Configure(object theData);
}
