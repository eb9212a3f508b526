/*
 * Packs up to 32 small values into one uint. SetBits and GetBits write and read a field given by
 * its start bit and width, and the raw uint is exposed for saving and restoring.
 */
using UnityEngine;

public class bitset
{
	// pack a bool array into a single uint.
	// This allows for up to 32 bool values to be saved into 4 bytes
	static int kiMaxBits = 32;
	
	uint m_uiDataBits;
	
	public bitset()
	{
		m_uiDataBits = 0;
	}
	
	void Bitset()
	{
		m_uiDataBits = 0;
	}
	
	public uint GetRawData()
	{
		return m_uiDataBits;
	}
	
	public void SetRawData( uint uiData )
	{
		m_uiDataBits = uiData;
	}
	
	public void SetBits( uint uiValue, int iStartBit, int iNumBits )
	{
		// A write past bit 31 logs an error and leaves the data unchanged.
		if( iStartBit + iNumBits > kiMaxBits )
		{
			Debug.Log( "Bitset.SetBits() : Error, beyond bitset bounds." );
			return;
		}
		
		if( uiValue >= (1 << iNumBits) )
		{
			Debug.Log( "Bitset.SetBits() : Error, value cannot be stored in given number of bits.");
			return;
		}
		
		// Example SetBits(1, 3, 1): the mask 1 is shifted to 8, bit 3 is cleared through the
		// inverted mask, then 1<<3 = 8 is ORed in.
		uint uiMaskSlot = (uint) ((1 << iNumBits) - 1);
		uiMaskSlot <<= iStartBit;
		
		uint uiInvMask = ~uiMaskSlot;
		
		m_uiDataBits &= uiInvMask;
		
		uiValue <<= iStartBit;
		
		m_uiDataBits |= uiValue;
	}
	
	public uint GetBits( int iStartBit, int iNumBits )
	{
		uint uiVal = 0;
		
		// A read past bit 31 logs an error and returns 0.
		if( iStartBit + iNumBits > kiMaxBits )
		{
			Debug.Log( "Bitset.GetBits() : Error, beyond bitset bounds." );
			return uiVal;
		}
		
		uiVal = m_uiDataBits >> iStartBit;
		
		uint uiMask = (uint)((1 << iNumBits) - 1);
		
		uiVal &= uiMask;
		
		return uiVal;
	}
}
