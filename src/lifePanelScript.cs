/*
 * Tracks the remaining lives, from 0 to 4, and mirrors them on four scene icons named Life_Icon_00
 * to Life_Icon_03. The HUD and its clip events call in to remove, add, show and hide lives.
 */
using UnityEngine;
using UnityEngine.UI;

public class lifePanelScript : MonoBehaviour
{
	public GameObject lifeIconPrefab;

	private int m_iLives;
	private lifeIconScript[] m_pLives;

	private void Start()
	{

	}

	private void Update()
	{
	
	}

	/// <summary>
	/// Must run before any other call, because it allocates the icon array that the other methods
	/// index.
	/// </summary>
	public void Init()
	{
		m_iLives = 4;
		m_pLives = new lifeIconScript[m_iLives];

		for (int i = 0; i < m_iLives; ++i)
		{
			m_pLives[i] = GameObject.Find("Life_Icon_0" + i.ToString()).GetComponent<lifeIconScript>();
			if (i >= m_iLives)
				m_pLives[i].Hide();
		}
	}

	private void CreateLifeIcon(float x, float y, int index)
	{
		GameObject level = Instantiate(lifeIconPrefab, this.transform, false);
		level.transform.localPosition = new Vector3(x, y);

		lifeIconScript life = level.GetComponent<lifeIconScript>();
		m_pLives[index] = life;
	}

	public bool LastLife()
	{
		return m_iLives == 1;
	}

	/// <summary>
	/// The new count is also the index of the icon to grey out: going from 4 to 3 marks icon 3. At
	/// 0 the count stays 0 and no icon is marked.
	/// </summary>
	public int SubtractLife()
	{
		--m_iLives;
		if (m_iLives < 0)
		{
			m_iLives = 0;
			return m_iLives;
		}
		m_pLives[m_iLives].UseLife();
		return m_iLives;
	}

	/// <summary>
	/// Caps the count at 4 (3 + 2 gives 4), then re-shows icons 0 to count-1, clearing their used
	/// mark.
	/// </summary>
	public void AddLives(int numLives)
	{
		m_iLives += numLives;
		if (m_iLives > 4)
			m_iLives = 4;
		for (int i = 0; i < m_iLives; ++i)
		{
			m_pLives[i].Show();
		}
	}

	public void TriggerEndAnim()
	{
		m_iLives = 0;
		m_pLives[m_iLives].Animate();
	}

	/// <summary>
	/// Only the first m_iLives icons appear, icon i after i * spacing seconds.
	/// </summary>
	public void ShowLives(float fSpacingTime)
	{
		for (int i = 0; i < m_iLives; ++i)
		{
			m_pLives[i].Appear(fSpacingTime * i);
		}
	}

	/// <summary>
	/// Delays grow from right to left: with spacing 0.25, icon 3 starts after 0.25s and icon 0
	/// after 1s.
	/// </summary>
	public void HideLives(float fSpacingTime)
	{
		for (int i = m_pLives.Length - 1; i >= 0; --i)
		{
			m_pLives[i].Disappear(fSpacingTime * (4 - i));
		}
	}

	public int GetNumLives()
	{
		return m_iLives;
	}
}
