/*
 * Drives the UI of one minefield cell. The visible state is held entirely in which child objects
 * are active, with the cover meaning unopened, and the query methods read those flags back. Each
 * Show, Open, Close and Mark method sets every overlay at once so only one state shows. Pointer
 * input becomes an int code passed to m_ClickCallback: 0 for left, 1 for right, 2 for any other
 * button. Holding a press for one second also sends 1, and the click that follows is then
 * swallowed. GetItemStatus and UpdateStatus convert between this visual state and EItemStatus plus
 * a number.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BtnItem : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	public Button m_BtnItem;
	public Text m_MineCount;
	public Image m_MineImg;
	public Image m_Cover;
	public Image m_Flag;
	public Image m_Tip;
	public System.Action<int> m_ClickCallback;

	/// <summary>
	/// 重置
	/// 等同于未翻开
	/// </summary>
	public void Reset()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(true);
    }
	
	/// <summary>
	/// 显示周围有几个地雷
	/// </summary>
	public void ShowMineCount(int count)
	{
		m_MineCount.text = count.ToString();

		m_MineCount.gameObject.SetActive(true);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(false);
    }

	public void ShowMineCount(string content)
	{
		m_MineCount.text = content;

		m_MineCount.gameObject.SetActive(true);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(false);
    }

	/// <summary>
	/// 显示地雷
	/// </summary>
	public void ShowMine()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(true);
         m_Cover.gameObject.SetActive(false);
        m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
    }

	/// <summary>
	/// 打开
	/// </summary>
	public void Open()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(false);
    }

	/// <summary>
	/// 关闭
	/// </summary>
	public void Close()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(true);
    }

	/// <summary>
	/// 判断是否已经打开
	/// </summary>
	public bool IsOpen()
	{
		// Open is inferred purely from the cover being hidden, so a shown mine or count also
		// counts as open.
		return !m_Cover.gameObject.activeSelf;
	}

	/// <summary>
	/// 判断是否已经标记
	/// </summary>
	public bool IsMark()
	{
		return m_Flag.gameObject.activeSelf;
	}

	public bool IsTip()
	{
		return m_Tip.gameObject.activeSelf;
	}

	/// <summary>
	/// 判断是否附近有地雷
	/// </summary>
	public bool IsMineCount()
	{
		return m_MineCount.gameObject.activeSelf;
	}

	/// <summary>
	/// 判断是否空白
	/// </summary>
	public bool IsEmpty()
	{
		// An opened cell without the count label; a mine revealed by ShowMine also satisfies this.
		return IsOpen() && !IsMineCount();
	}

	/// <summary>
	/// 标记为地雷
	/// </summary>
	public bool MarkFlag()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(true);
        // Toggles the flag and keeps the cover on; any tip marker is cleared, so flag and tip
        // never show together.
        m_Flag.gameObject.SetActive(!m_Flag.gameObject.activeSelf);
		m_Tip.gameObject.SetActive(false);

		return m_Flag.gameObject.activeSelf;
	}

	public void MarkFlag(bool mark)
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(mark);
        m_Cover.gameObject.SetActive(true);
        m_Tip.gameObject.SetActive(false);
    }

	public bool MarkTip()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
        m_Cover.gameObject.SetActive(true);
        // Toggles the tip marker and clears any flag; the return value is the new state.
        m_Tip.gameObject.SetActive(!m_Tip.gameObject.activeSelf);
		return m_Tip.gameObject.activeSelf;
	}

	public void MarkTip(bool mark)
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(mark);
        m_Cover.gameObject.SetActive(true);
    }

	public void OnPointerClick(PointerEventData eventData)
	{
		// A press held long enough to send the right-click code is not a click as well.
		if (m_LongPressed)
		{
			return;
		}

		if (eventData.button == PointerEventData.InputButton.Left)
		{
			OnBtnItemClick(0);
		}
		else if (eventData.button == PointerEventData.InputButton.Right)
		{
			OnBtnItemClick(1);
		}
		else
		{
			OnBtnItemClick(2);	//中键
		}
	}

	public EItemStatus GetItemStatus()
	{
		// Open is tested first, since the marker checks only matter for covered cells.
		if (IsOpen())
		{
			return EItemStatus.eOpen;
		}
		else if (IsMark())
		{
			return EItemStatus.eMark;
		}
		else if(IsTip())
		{
			return EItemStatus.eTip;
		}
		else
		{
			return EItemStatus.eNormal;
		}
	}

	public void UpdateStatus(EItemStatus itemStatus, int value)
	{
		if(itemStatus == EItemStatus.eOpen)
		{
			// A value of 0 restores a blank opened cell, and any other number shows it as a count;
			// for example (eOpen, 3) shows "3" with no cover.
			if(value == 0)
			{
				Open();
			}
			else
			{
				ShowMineCount(value);
			}
		}
		else if(itemStatus == EItemStatus.eMark)
		{
			MarkFlag(true);
		}
		else if(itemStatus == EItemStatus.eTip)
		{
			MarkTip(true);
		}
		else
		{
			Close();
		}
	}

	Coroutine m_PointerCo;
	bool m_LongPressed;

	public void OnPointerDown(PointerEventData eventData)
	{
		// Each new press clears the long-press flag and restarts the one-second timer, so an
		// earlier timer cannot fire for this press.
		m_LongPressed = false;
		if(m_PointerCo != null)
		{
			StopCoroutine(m_PointerCo);
		}
		m_PointerCo = StartCoroutine(DelayMarkFlag());
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Releasing before the timer ends cancels it, leaving the press to be handled as an
		// ordinary click.
		if(m_PointerCo != null)
		{
			StopCoroutine(m_PointerCo);
		}
	}

	void Awake()
	{
		m_MineCount.gameObject.SetActive(false);
		m_MineImg.gameObject.SetActive(false);
		m_Flag.gameObject.SetActive(false);
		m_Tip.gameObject.SetActive(false);
	}

	void OnBtnItemClick(int code)
	{
		if(m_ClickCallback != null)
		{
			m_ClickCallback(code);
		}
	}

	IEnumerator DelayMarkFlag()
	{
		yield return new WaitForSeconds(1f);
		// Set before the callback so that the click arriving on release is dropped by
		// OnPointerClick.
		m_LongPressed = true;
		OnBtnItemClick(1);
	}
}
