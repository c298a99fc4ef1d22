/*
 * Rune collection screen. OnLoad maps four element lists into one array and requests the player's
 * owned rune ids. The reply builds one grid element for each database rune whose Property is 1 to
 * 4, marks owned runes active and files each under its element. Each element button flips its
 * runes' visibility and a flag that Update renders as a grey or white tint, then repositions the
 * grid and resets the scroll one tick later. Leaving destroys every created element.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Menu_Runes : MonoBehaviour
{
	public GameObject m_objElementPrefab;
	public UIGrid m_objGrids;

	public UISprite m_uiSpriteBackground1;
	public UISprite m_uiSpriteBackground2;
	public UISprite m_uiSpriteBackground3;
	public UISprite m_uiSpriteBackground4;

	private bool m_bChangeColor1;
	private bool m_bChangeColor2;
	private bool m_bChangeColor3;
	private bool m_bChangeColor4;

	private List<GameObject> m_objWater = new List<GameObject>();
	private List<GameObject> m_objHot = new List<GameObject>();
	private List<GameObject> m_objWind = new List<GameObject>();
	private List<GameObject> m_objGround = new List<GameObject>();
	private List<GameObject>[] m_objRunes = new List<GameObject>[4];

	private void OnLoad(UISystem.LoadOperation op)
	{
		// The slot is Property minus 1 (1 ground, 2 water, 3 wind, 4 hot), so the reply can file
		// each rune by Property alone.
		m_objRunes[0] = m_objGround;
		m_objRunes[1] = m_objWater;
		m_objRunes[2] = m_objWind;
		m_objRunes[3] = m_objHot;

		op.bInLoading = true;
		HttpClient.Instance.Request("rune.php?do=GetUserRuneIds", null, OnAckGetUserRuneIds);
	}

	private void OnAckGetUserRuneIds(Response res)
	{
		UISystem.Instance.OnLoadOK(this.gameObject);

		if (res.NetError || !res.Success)
		{
			UISystem.Instance.Backward(this.gameObject);
			return;
		}
		
		// Owned ids are used only as keys and the null values are never read, so duplicate ids
		// collapse into one entry.
		Dictionary<string, string> dict = new Dictionary<string, string>(res.Data["RuneIds"].Count);
		for (int i = 0; i < res.Data["RuneIds"].Count; i++)
		{
			dict[res.Data["RuneIds"][i].ToString()] = null;
		}

		RuneInfo[]  runes= Singleton<RuneDataBase>.Instance.GetRunes(RuneMask.RUNE_MASK_ALL);
		for (int i = 0; i < runes.Length; i++)
		{
			// Runes with a Property outside 1–4 get no element, since there is no list to file
			// them in.
			if (Int32.Parse(runes[i].Property) < 1 || Int32.Parse(runes[i].Property) > 4)
				continue;
			
			GameObject obj = Instantiate(m_objElementPrefab) as GameObject;
			obj.transform.parent = m_objGrids.gameObject.transform;
			obj.transform.localPosition = new Vector3(0, 0, 0);
			obj.transform.localScale = Vector3.one;
			// The RuneId is padded to ten digits, so a name like "2_3_0000000042" sorts by
			// Property, then Star text, then numeric id.
			string tempId = Int32.Parse(runes[i].RuneId).ToString("0000000000");
			obj.name = runes[i].Property + "_" + runes[i].Star + "_" + tempId;
			obj.GetComponent<RuneElement>().Init(runes[i]);
			// A rune counts as owned when its id came back in the server reply.
			obj.GetComponent<RuneElement>().Active(runes[i], dict.ContainsKey(runes[i].RuneId));
			m_objRunes[Int32.Parse(runes[i].Property) - 1].Add(obj);
		}

		m_objGrids.Reposition();
	}

	/// <summary>
	/// Returns the grid's scroll panel to its start; each filter schedules this for the tick after
	/// Reposition.
	/// </summary>
	private void Back()
	{
		(m_objGrids.transform.parent.GetComponent("UIDraggablePanel") as UIDraggablePanel).ResetPosition();
	}

	void Update()
	{
		// When a flag is set its background is tinted half-brightness grey, otherwise full white;
		// each click flips the flag together with that element's runes.
		if (m_bChangeColor1)
		{
			m_uiSpriteBackground1.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			m_uiSpriteBackground1.color = new Color(1f, 1f, 1f);
		}

		if (m_bChangeColor2)
		{
			m_uiSpriteBackground2.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			m_uiSpriteBackground2.color = new Color(1f, 1f, 1f);
		}

		if (m_bChangeColor3)
		{
			m_uiSpriteBackground3.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			m_uiSpriteBackground3.color = new Color(1f, 1f, 1f);
		}

		if (m_bChangeColor4)
		{
			m_uiSpriteBackground4.color = new Color(0.5f, 0.5f, 0.5f);
		}
		else
		{
			m_uiSpriteBackground4.color = new Color(1f, 1f, 1f);
		}
	}

	void OnBackButton()
	{
		// Destroys the elements across all four lists before going back.
		for(int j=0;j<m_objRunes.Length;j++)
			for (int i = 0; i < m_objRunes[j].Count; i++)
			{
				Destroy(m_objRunes[j][i]);
			}
		
		UISystem.Instance.Backward(this.gameObject);
	}

    private void OnClickHot()
	{
		// Hot uses the fourth flag and background, which matches its slot in m_objRunes.
		if(m_bChangeColor4)
		{
			m_bChangeColor4 = false;
		}
		else
		{
			m_bChangeColor4 = true;
		}

        for (int i = 0; i < m_objHot.Count; i++)
        {
            if (m_objHot[i].activeSelf)
            {
                m_objHot[i].SetActive(false);
            }
            else
            {
                m_objHot[i].SetActive(true);
            }
        }
        // The grid is repositioned at once; the scroll reset waits one tick, through Back.
        m_objGrids.Reposition();
        GameClient.Instance.NextTick(Back);
    }

    private void OnClickGround()
    {
		// Ground pairs with the first flag and background, water with the second and wind with the
		// third.
		if(m_bChangeColor1)
		{
			m_bChangeColor1 = false;
		}
		else
		{
			m_bChangeColor1 = true;
		}


        for (int i = 0; i < m_objGround.Count; i++)
        {
            if (m_objGround[i].activeSelf)
            {
                m_objGround[i].SetActive(false);
            }
            else
            {
                m_objGround[i].SetActive(true);
            }
        }
        m_objGrids.Reposition();
        GameClient.Instance.NextTick(Back);
    }
    private void OnClickWind()
    {      
		if(m_bChangeColor3)
		{
			m_bChangeColor3 = false;
		}
		else
		{
			m_bChangeColor3 = true;
		}


		for (int i = 0; i < m_objWind.Count; i++)
        {
			if (m_objWind[i].activeSelf)
            {
				m_objWind[i].SetActive(false);
            }
            else
            {
				m_objWind[i].SetActive(true);
            }
        }
        m_objGrids.Reposition();
        GameClient.Instance.NextTick(Back);
    }
    private void OnClickWater()
    {
		if(m_bChangeColor2)
		{
			m_bChangeColor2 = false;
		}
		else
		{
			m_bChangeColor2 = true;
		}


        for (int i = 0; i < m_objWater.Count; i++)
        {
            if (m_objWater[i].activeSelf)
            {
                m_objWater[i].SetActive(false);
            }
            else
            {
                m_objWater[i].SetActive(true);
            }
        }
        m_objGrids.Reposition();
        GameClient.Instance.NextTick(Back);
    }
}
