using UnityEngine;

//This class contains a SINGLE item as a member to the Inventory, The Inventory can have many items




public class InventoryItem
{

	public const int kiTutorialMessageOffset= 0;

	public const int kiTutorialMessageLevelDetail = 0 + kiTutorialMessageOffset;
	public const int kiTutorialMessageHint= 1 + kiTutorialMessageOffset;

	int m_iType;
	int m_iNumItems;
	bool m_bDirty;
	bool m_bExists;
	string m_filename;

	public InventoryItem(int iType){

		m_iType = iType;
		// Each item has its own PlayerPrefs key, for example type 3 is stored under
		// "SD_inventory_item_3".
		m_filename = "SD_inventory_item_" + m_iType.ToString();

		m_bDirty = false;
		m_bExists = false;

		Load();
	}


	public int GetItemType()
	{
		return m_iType;
	}

	// item methods

	public int GetNumItems()
	{
		return m_iNumItems;
	}
	/// <summary>
	/// AddItem and UsetItem change the count in memory only; nothing is written until Save.
	/// </summary>
	public void AddItem(int iNumItems)
	{
		m_iNumItems += iNumItems;
		m_bDirty = true;
	}
	public void UsetItem(int iNumItems)
	{
		m_iNumItems -= iNumItems;
		m_bDirty = true;
	}

	/// <summary>
	/// Reading the flag clears it, so only the first caller after a change sees true.
	/// </summary>
	public bool IsDirty()
	{
		if(m_bDirty)
		{
			m_bDirty = false;
			return true;
		}

		return false;
	}


	public bool Exists()
	{
		return m_bExists;
	}

	//sets the amount of this item to i
	public void SetNumItems(int iFlag){

		m_iNumItems = iFlag;

		//save
		Save();
	}

	//save
	public void Save(){

		// An item counts as existing once saved, even with a count of zero.
		m_bExists = true;

		PlayerPrefs.SetInt(m_filename, m_iNumItems);
	}

	//load
	public void Load(){

		if (PlayerPrefs.HasKey (m_filename))
		{
			m_bExists = true;

			m_iNumItems = PlayerPrefs.GetInt(m_filename);
		}
	}


	public void DeleteKey()
	{
		m_bExists = false;
		m_iNumItems = 0;
		PlayerPrefs.DeleteKey(m_filename);
	}


}
