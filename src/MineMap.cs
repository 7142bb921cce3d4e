/*
 * Builds and stores a random minefield as a grid of ints. In the grid, -1 marks a mine and any
 * other cell holds how many of its up to eight neighbours are mines. The constructor reseeds
 * Unity's random generator from the clock and generates the board at once. The private fields are
 * JSON-serialized so a board can be saved and restored. ToString flattens the grid row by row
 * after a width,height header.
 */
using System;
using Newtonsoft.Json;
using System.Text;
using UnityEngine;

[Serializable]
public class MineMap
{
	[JsonProperty]
	private int m_MineCount;
	[JsonProperty]
	private int m_HorizontalCount;
	[JsonProperty]
	private int m_VerticalCount;
    [JsonProperty]
    private int[,] m_Map;
    
    public int HorizontalCount
	{
		get
		{
			return m_HorizontalCount;
		}
	}

	public int VerticalCount
	{
		get
		{
			return m_VerticalCount;
		}
	}

	public MineMap(int x, int y, int mineCount)
    {
        m_HorizontalCount = x;
        m_VerticalCount = y;
		m_MineCount = mineCount;
        m_Map = new int[x, y];
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        Generate();
    }

	public int GetMineCount()
	{
		return m_MineCount;
	}

	public int GetItemValue(int x, int y)
    {
        return m_Map[x, y];
	}

	public int GetItemValue(Vector2 coord)
	{
		return m_Map[(int)coord.x, (int)coord.y];
	}

	public bool IsMine(int x, int y)
    {
		// Out-of-range coordinates report false instead of throwing.
		if(x < 0 || x >= m_HorizontalCount || y < 0 || y >= m_VerticalCount)
		{
			return false;
		}

        return m_Map[x, y] == -1;
    }

    public override string ToString()
    {
        StringBuilder result = new StringBuilder();
        result.AppendFormat("{0},{1}|", m_HorizontalCount, m_VerticalCount);
        int[] dataArr = new int[m_HorizontalCount * m_VerticalCount];
        for (int ii = 0; ii < m_HorizontalCount; ++ii)
        {
            for (int jj = 0; jj < m_VerticalCount; ++jj)
            {
                // The flat index is row-major: on a board 3 wide, cell (2,1) lands at 1*3+2 = 5.
                int index = jj * m_HorizontalCount + ii;
                dataArr[index] = GetItemValue(ii, jj);
            }
        }

        result.Append(JsonConvert.SerializeObject(dataArr));

        return result.ToString();
    }

    private void Generate()
    {
        // Mines first fill cells in index order, with index ii mapping to column ii / height and
        // row ii % height; with height 2, mines 0, 1 and 2 go to (0,0), (0,1) and (1,0).
        for (int ii = 0; ii < m_MineCount; ++ii)
        {
            int x = ii / m_VerticalCount;
            int y = ii % m_VerticalCount;
            m_Map[x, y] = -1;
		}

		// Fisher–Yates shuffle over the flattened cells: each index swaps with a random index at
		// or below it, so every placement of the mines is equally likely.
		for (int ii = m_HorizontalCount * m_VerticalCount - 1; ii >= 0; --ii)
        {
			int x0 = ii / m_VerticalCount;
			int y0 = ii % m_VerticalCount;

			int randValue = UnityEngine.Random.Range(0, ii + 1);
			int x1 = randValue / m_VerticalCount;
			int y1 = randValue % m_VerticalCount;
			int tempValue = m_Map[x0, y0];
			m_Map[x0, y0] = m_Map[x1, y1];
			m_Map[x1, y1] = tempValue;
        }

		// Each mine adds one to every non-mine neighbour, so a cell touching three mines ends at
		// 3.
		for (int ii = 0; ii <= m_HorizontalCount * m_VerticalCount - 1; ++ii)
        {
			int x = ii / m_VerticalCount;
			int y = ii % m_VerticalCount;
			if(!IsMine(x, y))
			{
				continue;
			}
			
			CalcMineCount(x, y);
		}
    }

	private void CalcMineCount(int x, int y)
	{
		//左上
		if (x >= 1 && y >= 1)
		{
			if(!IsMine(x - 1, y - 1))
			{
				++m_Map[x - 1, y - 1];
			}
		}

		//左
		if (x >= 1)
		{
			if(!IsMine(x - 1, y))
			{
				++m_Map[x - 1, y];
			}
		}

		//左下
		if(x >= 1 && y <= m_VerticalCount - 2)
		{
			if(!IsMine(x - 1, y + 1))
			{
				++m_Map[x - 1, y + 1];
			}
		}

		//下
		if(y <= m_VerticalCount - 2)
		{
			if(!IsMine(x, y + 1))
			{
				++m_Map[x, y + 1];
			}
		}

		//右下
		if (x <= m_HorizontalCount - 2 && y <= m_VerticalCount - 2)
		{
			if(!IsMine(x + 1, y + 1))
			{
				++m_Map[x + 1, y + 1];
			}
		}

		//右
		if(x <= m_HorizontalCount - 2)
		{
			if(!IsMine(x + 1, y))
			{
				++m_Map[x + 1, y];
			}
		}

		//右上
		if(x <= m_HorizontalCount - 2 && y >= 1)
		{
			if(!IsMine(x + 1, y - 1))
			{
				++m_Map[x + 1, y - 1];
			}
		}

		//上
		if(y >= 1)
		{
			if(!IsMine(x, y - 1))
			{
				++m_Map[x, y - 1];
			}
		}
	}
}
