using UnityEngine;

//Saves and loads inventory
public class Inventory
{
	
	static Inventory instance;

	public static Inventory Instance{
		get{
			if (instance == null)
			{
				instance = new Inventory();
			}
			return instance;
		}
	}

	/// <summary>
	/// Item types index the array directly, so valid types are 0 to 31 and any other value throws.
	/// </summary>
	const int k_itemMax = 32; //max items saved
	InventoryItem[] m_InventoryItems = null;



	//set to true when we've edited the inventory and need to resave it
	bool m_onlineDirty = false;



	private Inventory(){
		
		m_onlineDirty = false;

		// The dirty flag is read back from PlayerPrefs so an unsaved change survives a restart;
		// only a stored value of 1 counts as dirty.
		if(PlayerPrefs.HasKey("SD_inventory_online_dirty") == true && PlayerPrefs.GetInt("SD_inventory_online_dirty") == 1){
			m_onlineDirty = true;
		}

		Init();

	}


	public string GetInventoryAsServerValue()
	{
		if (m_onlineDirty)
		{
			bitset ba = new bitset();
			for (int i = 0; i < m_InventoryItems.Length; ++i) {
			}

			return null;
		}
		return null;
	}

	//some function we called to let us know we've saved to the server, this resets "need to save" data
	public void SetSavedToServer()
	{
		m_onlineDirty = false;
		// PlayerPrefs.Save writes to disk now, so the cleared flag is kept even if the app quits
		// soon after.
		PlayerPrefs.SetInt("SD_inventory_online_dirty", 0);
		PlayerPrefs.Save();
	}


	public void Init(){

		//check for initialisation already happening
		//you can in fact have initialisation called twice between runs
		if (m_InventoryItems != null)
			return;

		m_InventoryItems = new InventoryItem[k_itemMax];

		for (int i = 0; i < m_InventoryItems.Length; ++i) {
			m_InventoryItems[i] = new InventoryItem (i);
		}

	}

	/// <summary>
	/// With itemExists true, an item saved with a count of zero or less still counts as owned;
	/// otherwise the count must be positive.
	/// </summary>
	public bool HasItem(int iType, bool itemExists = false){

		InventoryItem item = GetItem (iType);
		if (item == null)
			return false;
		if (!itemExists) {
			if (item.GetNumItems () <= 0)
				return false;
		}

		return item.Exists ();
	}



	//adds object if it doesn't already exist
	//passes 1 by default, making this a toggle based item
	public void SetItem(int iType, int iFlag = 1)
	{
		// GetItem returns null until the item has been saved once, so first use goes through
		// AddItem; both paths end in SetNumItems, which saves the count.
		InventoryItem item = GetItem(iType);
		if(item == null)
		{
			AddItem(iType, iFlag);
		}
		else
		{
			item.SetNumItems(iFlag);
		}


		//set the "save" flag
		m_onlineDirty = true;
		PlayerPrefs.SetInt("SD_inventory_online_dirty", 1);
		PlayerPrefs.Save();


	}


	//sets how many of this item we have, if we don't have this item, we need to add it
	//setting nitems = 0 is valid
	public void AddItem(int iType, int iFlag)
	{
		m_InventoryItems[iType].SetNumItems(iFlag);
	}

	public InventoryItem GetItem(int iType)
	{
		if(m_InventoryItems[iType].Exists())
			return m_InventoryItems[iType];

		return null;
	}


	public int GetNumItems(int iType)
	{
		InventoryItem item = GetItem(iType);
		if (item == null)
			return 0;
		return item.GetNumItems();
	}	
	
	public void DeleteAll()
	{

		//doesn't save
		for (int i = 0; i < m_InventoryItems.Length; ++i)
		{
			// Clears counts and existence only; the online dirty flag keeps its value.
			m_InventoryItems[i].DeleteKey();
		}
	}
	

}
