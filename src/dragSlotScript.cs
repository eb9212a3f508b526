using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slot that owns at most one drag tile and keeps the tile's back-reference in step.
/// </summary>
public class dragSlotScript : MonoBehaviour {

	dragTileScript m_pTile;
	int m_iIndex;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetIndex(int index)
	{
		m_iIndex = index;
	}

	public int GetIndex()
	{
		return m_iIndex;
	}

	public void SetTile(dragTileScript tile, bool bTween = false)
	{
		// Clears the old tile's link to this slot first, unless another slot has taken the tile.
		if (m_pTile && m_pTile.GetSlot () == this) {
			m_pTile.SetSlot (null);
		}
		m_pTile = tile;
		if (m_pTile) {
			m_pTile.SetSlot (this);
		}
	}

	public dragTileScript GetTile()
	{
		return m_pTile;
	}

	public void SnapTile()
	{
		// Only moves vertically, over one second; the tile must be set first.
		m_pTile.transform.DOMoveY (transform.position.y, 1.0f, false);
	}
}
