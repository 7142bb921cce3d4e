/*
 * Runs one minesweeper board. It builds a grid of BtnItem cells under a GridLayoutGroup, sends
 * each click to a handler chosen by the cell's state, the mouse button and the operation mode, and
 * ends the round on a win or a loss. A MineMap holds the mines and neighbour values, while the
 * BtnItem list holds what the player sees; both are addressed by the column-major index x * rows +
 * y. A round starts from the archive saved for the mode, or from a new map sized to the screen. A
 * loss saves an archive first, which PullBack later restores.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Enables the chord action on number cells in OnItemMineCountClick; SwitchQuickMark sets it.
    /// </summary>
    private bool m_QuickMarkFlag = true;

    /// <summary>
    /// Input mode that lets a plain left click act as the flag (eFlag) or question-mark (eTip)
    /// button; eDig leaves each button with its own action.
    /// </summary>
    public enum EGameOperation
    {
        eDig, eFlag, eTip
    }


    public GridLayoutGroup m_GLGMineArea;
    /// <summary>
    /// Prefab cloned once per cell; it must carry a BtnItem component.
    /// </summary>
    public GameObject m_ItemTemplate;

    public Image ImgMainArea;
    public WinPanel m_WinPanel;
    public ResetConfirmPanel m_ResetConfirmPanel;
    public GameMainPanel m_GameMainPanel;
    public ScrollRect m_SRMineArea;
    public ArchiveMgr m_ArchiveManager;
    public FxManager m_FxManager;


    private MineMap m_MineMap;
    /// <summary>
    /// Cells in column-major order: cell (x, y) sits at x * m_CurRows + y, which matches the
    /// column-then-row creation loops in InitMineAreaNode.
    /// </summary>
    private List<BtnItem> m_ItemLst = new List<BtnItem>();

    private EGameStatus m_CurStatus;
    private EGameOperation m_CurOperation;



    private int m_CurRows;
    private int m_CurColumns;


    /// <summary>
    /// Creates the archive and effects managers from their prefabs only when no instance exists
    /// yet, so at most one of each is created here.
    /// </summary>
    private void Awake()
    {
        if(ArchiveMgr.Instance == null)
        {
                Instantiate(m_ArchiveManager.gameObject);
        }

        if(FxManager.Instance == null)
        {
                Instantiate(m_FxManager.gameObject);
        }

    }

    void Start()
    {
        // Without a GameMode there is no mode, size or mine count to build from, so the board is
        // left empty.
        if (GameMode.Instance == null)
        {
            return; 
        }

        m_CurStatus = EGameStatus.Start;


        ArchiveMgr.Archive archive = null;
        if(ArchiveMgr.Instance != null)
        {
            archive = ArchiveMgr.Instance.LoadArchive(GameMode.Instance.CurMode);
        }

        if(archive != null)
        {
            InitByArchive(archive);
        }
        else
        {
            InitByDefault();
        }


    }


    private void InitMineAreaNode(int xLen, int yLen)
    {
        Transform mineTsf = m_GLGMineArea.transform;
        
        for(int i = 0; i < xLen; i++)
        {
            int tempI = i;
            for (int j = 0; j < yLen; j++)
            {
                int tempJ = j;

                GameObject objNode = GameObject.Instantiate(m_ItemTemplate, mineTsf);
                objNode.name = string.Format("Item_{0}_{1}", i, j);
                BtnItem btnItem = objNode.GetComponent<BtnItem>();
                m_ItemLst.Add(btnItem);

                //由于绑定的不是对象，而是参数引用方式，所以绑定对应索引会在调用时，发现是同一个，所有出现bug
                btnItem.m_ClickCallback = (code)=>
                {
                    OnBtnItemClick(tempI, tempJ, (UnityEngine.EventSystems.PointerEventData.InputButton)code);
                };
            }
        }
    }

    private void InitByArchive(ArchiveMgr.Archive archive)
    {
        // Rows and columns come from the saved map rather than from the screen, so a saved board
        // keeps its shape even if the layout size has changed.
        m_MineMap = archive.Map;

        m_CurRows = m_MineMap.VerticalCount;
        m_CurColumns = m_MineMap.HorizontalCount;

        InitMineAreaNode(m_MineMap.HorizontalCount, m_MineMap.VerticalCount);

        int[] statusArr = archive.StatusArr;

        // StatusArr is indexed the same way as m_ItemLst, as written by GetItemLstStatus, so each
        // saved status goes back to its own cell.
        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            BtnItem btnItem = m_ItemLst[i];
            Vector2 itemCoord = ConvertIdx2Coord(i);
            int value = m_MineMap.GetItemValue(itemCoord);
            btnItem.UpdateStatus((EItemStatus)statusArr[i], value);
        }

        UpdateMineAreaSize(m_MineMap.VerticalCount, m_MineMap.HorizontalCount);

        m_GameMainPanel.StartPassTimer(archive);
        m_GameMainPanel.UpdateLeftMineCount(archive.LeftMineCount);
        m_GameMainPanel.UpdatePullBack(archive.LeftPullBackCount);
        m_GameMainPanel.SelectOperation(EGameOperation.eDig);

    }

    private void InitByDefault()
    {
        m_MineMap = GetNewMap();
        InitMineAreaNode(m_MineMap.HorizontalCount, m_MineMap.VerticalCount);
        UpdateMineAreaSize(m_CurRows, m_CurColumns);

        m_GameMainPanel.StartPassTimer();
        m_GameMainPanel.UpdateLeftMineCount(GameMode.Instance.MineCount);
        m_GameMainPanel.UpdatePullBack(GameMode.Instance.GetCurPullBackCount());
        m_GameMainPanel.SelectOperation(EGameOperation.eDig);


        OpenFirstEmptyItem();
    }

    private MineMap GetNewMap()
    {
        CalcRowAndColumn();

        return new MineMap(m_CurColumns, m_CurRows, GameMode.Instance.MineCount);
    }


    /// <summary>
    /// Fits as many rows as the parent's height allows, then lets the columns grow so the board has
    /// at least XLen * YLen cells. Adding one spacing to the height accounts for the gap the last
    /// row does not need. E.g. height 1000, padding 10 and 10, spacing 5, cell 60: 985 / 65 =
    /// 15.15, so 15 rows, capped at YLen.
    /// </summary>
    private void CalcRowAndColumn()
    {
        float height = (m_GLGMineArea.transform.parent as RectTransform).rect.height;

        float topPadding = m_GLGMineArea.padding.top;
        float bottomPadding = m_GLGMineArea.padding.bottom;
        float ySpace = m_GLGMineArea.spacing.y;

        float itemHeight = m_GLGMineArea.cellSize.y;

        m_CurRows = Mathf.FloorToInt((height - topPadding - bottomPadding + ySpace) / (itemHeight + ySpace));

        m_CurRows = Mathf.Min(m_CurRows, GameMode.Instance.YLen);

        // Rounding up keeps the cell count at or above XLen * YLen; e.g. 30 * 16 = 480 cells over
        // 15 rows gives 32 columns.
        m_CurColumns = Mathf.CeilToInt((float)(GameMode.Instance.XLen * GameMode.Instance.YLen) / m_CurRows);
    }

    /// <summary>
    /// Fixes the grid to the given row count and sizes its RectTransform to fit the cells exactly.
    /// Scrolling is then enabled only on the axes where the content is at least as large as the
    /// viewport.
    /// </summary>
    private void UpdateMineAreaSize(int rows, int columns)
    {
        m_GLGMineArea.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        m_GLGMineArea.constraintCount = rows;


        RectTransform rectTransform = m_GLGMineArea.transform.GetComponent<RectTransform>();
        // Width = cell * columns + spacing * (columns - 1) + left and right padding; e.g. 32
        // columns of 60 with spacing 5 give 2075 plus padding. Height is computed the same way
        // from the rows.
        rectTransform.sizeDelta = new Vector2(m_GLGMineArea.cellSize.x * columns + m_GLGMineArea.spacing.x * (columns - 1), m_GLGMineArea.cellSize.y * rows + m_GLGMineArea.spacing.y * (rows - 1)) + new Vector2(m_GLGMineArea.padding.left + m_GLGMineArea.padding.right, m_GLGMineArea.padding.top + m_GLGMineArea.padding.bottom);

        RectTransform mineViewRect = m_SRMineArea.GetComponent<RectTransform>();
        m_SRMineArea.horizontal = rectTransform.sizeDelta.x >= mineViewRect.rect.width;
        m_SRMineArea.vertical = rectTransform.sizeDelta.y >= mineViewRect.rect.height;


    }

    private void OnBtnItemClick(int x, int y, UnityEngine.EventSystems.PointerEventData.InputButton code)
    {
        // The click sound plays even when the round is over and the click is otherwise ignored.
        AudioManager.PlayClickItemAudio();

        if (m_CurStatus != EGameStatus.Start)
        {
            return;
        }

        // Handlers are tried in a fixed order by cell state and the first match returns, so a
        // flagged cell is never dug or chorded from here.
        int idx = ConvertCoord2Idx(x, y);

        //旗子
        if (m_ItemLst[idx].IsMark())
        {
            OnItemMarkClick(idx, code);
            return;
        }

        //问号
        if (m_ItemLst[idx].IsTip())
        {
            OnItemTipClick(x, y, code);
            return;
        }
        //空
        if (m_ItemLst[idx].IsEmpty())
        {
            OnItemEmptyClick(idx);
            return;
        }
        //为数值
        if (m_ItemLst[idx].IsMineCount())
        {
            OnItemMineCountClick(x, y);
            return;
        }
        //为关闭
        if (!m_ItemLst[idx].IsOpen())
        {
            OnItemCloseClick(x, y, code);
        }
    }

    /// <summary>
    /// 当点击旗子
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="code"></param>
    private void OnItemMarkClick(int idx, UnityEngine.EventSystems.PointerEventData.InputButton code)
    {
        //如果右击
        if(code == UnityEngine.EventSystems.PointerEventData.InputButton.Right || m_CurOperation == EGameOperation.eFlag)
        {
            // Only a right click or flag mode removes the flag, and passing true gives one back to
            // the remaining-mine count. Any other click on a flagged cell does nothing, so it
            // cannot be dug.
            m_ItemLst[idx].MarkFlag(false);

            m_GameMainPanel.ModifyLeftMineCount(true);
        }
    }

    /// <summary>
    /// 当点击问号
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="code"></param>
    private void OnItemTipClick(int x, int y, UnityEngine.EventSystems.PointerEventData.InputButton code)
    {
        //如果中键
        if (code == UnityEngine.EventSystems.PointerEventData.InputButton.Middle || m_CurOperation == EGameOperation.eTip)
        {
            // Branches are checked in order, so tip mode or a middle click clears the question
            // mark before the flag test is reached, even on a right click.
            int idx = ConvertCoord2Idx(x, y);
            m_ItemLst[idx].MarkTip(false);
        }
        //如果右击
        else if (code == UnityEngine.EventSystems.PointerEventData.InputButton.Right || m_CurOperation == EGameOperation.eFlag)
        {
            int idx = ConvertCoord2Idx(x, y);
            m_ItemLst[idx].MarkFlag(true);

            m_GameMainPanel.ModifyLeftMineCount(false);

        }
        //如果左击
        else if (code == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
        {
            // Only a left click in dig mode reaches this branch and digs the cell.
            OpenItem(x, y);

        }
    }

    /// <summary>
    /// 当点击空白
    /// </summary>
    /// <param name="idx"></param>
    private void OnItemEmptyClick(int idx)
    {
    }

    /// <summary>
    /// 当点击数值框
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void OnItemMineCountClick(int x, int y)
    {
        // Chording on a number cell. When flags plus closed neighbours cannot exceed the value,
        // those neighbours are all flagged. Otherwise, when the flags already account for the
        // value, the closed neighbours are opened.
        if(!m_QuickMarkFlag)
        {
            return;
        }

        // Each of the eight neighbour blocks below checks bounds first (x - 1 needs x >= 1, x + 1
        // needs x <= columns - 2, and the same for y). It then counts a flag, or records an
        // unopened, unflagged cell along with its coordinate.
        int aroundFlagCount = 0;//周边小旗个数

        List<BtnItem> closedLst = new List<BtnItem>();
        List<Vector2> closedCoordLst = new List<Vector2>();

        //左上方
        if (x >= 1 && y >= 1)
        {
            int id = ConvertCoord2Idx(x - 1, y - 1);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x - 1, y - 1));
            }
        }


        //正上方
        if (y >= 1)
        {
            int id = ConvertCoord2Idx(x, y - 1);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x, y - 1));
            }
        }
        //右上方
        if (x <= m_CurColumns - 2 && y >= 1)
        {
            int id = ConvertCoord2Idx(x + 1, y - 1);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x + 1, y - 1));
            }
        }

        //左方
        if (x >= 1)
        {
            int id = ConvertCoord2Idx(x - 1, y);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x - 1, y));
            }
        }

        //右方
        if (x <= m_CurColumns - 2)
        {
            int id = ConvertCoord2Idx(x + 1, y);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x + 1, y));
            }
        }

        //坐下方
        if (x >= 1 && y <= m_CurRows - 2)
        {
            int id = ConvertCoord2Idx(x - 1, y + 1);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x - 1, y + 1));
            }
        }

        //下方
        if (y <= m_CurRows - 2)
        {
            int id = ConvertCoord2Idx(x, y + 1);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x, y + 1));
            }
        }


        //右下方
        if (x <= m_CurColumns - 2 && y <= m_CurRows - 2)
        {
            int id = ConvertCoord2Idx(x + 1, y + 1);

            if (m_ItemLst[id].IsMark())
            {
                aroundFlagCount++;
            }
            else if (!m_ItemLst[id].IsOpen())
            {
                closedLst.Add(m_ItemLst[id]);
                closedCoordLst.Add(new Vector2(x + 1, y + 1));
            }
        }


        //如果大小一致
        int count = m_MineMap.GetItemValue(x, y);
        // Auto-flag case: every closed neighbour must be a mine. E.g. value 2 with one flag and
        // one closed cell gives 1 + 1 <= 2, so the closed cell is flagged.
        if(aroundFlagCount + closedLst.Count <= count)
        {
            for (int i = 0; i < closedLst.Count; i++)
            {
                // The mine counter moves opposite to the flag state that MarkFlag returns.
                bool hasMark = closedLst[i].MarkFlag();

                m_GameMainPanel.ModifyLeftMineCount(!hasMark);
            }

        }
        else if (aroundFlagCount >= count)
        {
            // Open case, reached only when the first test fails: e.g. value 1 with one flag and
            // three closed cells gives 4 > 1 and 1 >= 1, so all three are dug. The loop stops on a
            // mine or once a win ends the round.
            for (int i = 0; i < closedCoordLst.Count && m_CurStatus == EGameStatus.Start; i++)
            {
                Vector2 temp = closedCoordLst[i];
                if (!OpenItem((int)temp.x, (int)temp.y))
                {
                    break;
                }
            }
        }
        
    }

    /// <summary>
    /// 当点击关闭
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="code"></param>
    private void OnItemCloseClick(int x, int y, UnityEngine.EventSystems.PointerEventData.InputButton code)
    {
        // A right click or flag mode toggles a flag, a middle click or tip mode toggles a question
        // mark, and anything else digs. The flag test comes first, so in flag mode even a middle
        // click flags.
        int idx = ConvertCoord2Idx(x, y);

        //如果右击，则标记成小旗
        if (code == UnityEngine.EventSystems.PointerEventData.InputButton.Right || m_CurOperation == EGameOperation.eFlag)
        {
            bool hasMark = m_ItemLst[idx].MarkFlag();

            m_GameMainPanel.ModifyLeftMineCount(!hasMark);
        }
        //如果中键，标记成问号
        else if (code == UnityEngine.EventSystems.PointerEventData.InputButton.Middle || m_CurOperation == EGameOperation.eTip)
        {
            bool isFlag = m_ItemLst[idx].IsMark();

            m_ItemLst[idx].MarkTip();

            if (isFlag)
            {
                m_GameMainPanel.ModifyLeftMineCount(true);
            }

        }
        //如果左击，则挖掘
        else
        {
            OpenItem(x, y);
        }
    }


    /// <summary>
    /// On a mine, ends the round as a loss and returns false. Otherwise reveals the cell, checks
    /// for a win and returns true; this is what lets the chord loop stop at the first mine.
    /// </summary>
    private bool OpenItem(int x, int y)
    {
        if (m_MineMap.IsMine(x, y))
        {
            OnGameLose();

            return false;
        }

        // The win check must follow the reveal, since it counts the cells that are still closed.
        OpenItemRecursively(x, y);

        if (IsWin())
        {
            OnGameWin();
        }

        return true;
    }


    private void OnGameWin()
    {
        m_CurStatus = EGameStatus.Win;

        ShowWinPanel();

        m_GameMainPanel.StopPassTimer();

        AudioManager.PlaySuccessAudio();
        FxManager.Instance.PlayWinFx();

        // The cast truncates the pass time to a whole number before it is recorded for this mode.
        RecordManager.Instance.RecordOne(GameMode.Instance.CurMode, (int)m_GameMainPanel.PassTime);

    }

    private void OnGameLose()
    {
        m_CurStatus = EGameStatus.Lose;

        // Saved before the mines are shown, so the archive holds the board as it was just before
        // the losing click, which is what PullBack restores.
        ArchiveMgr.Instance.SaveArchive(GameMode.Instance.CurMode, m_MineMap, GetItemLstStatus(), m_GameMainPanel.PassTime, m_GameMainPanel.LeftMineCount, m_GameMainPanel.LeftPullBackCount);

        StartCoroutine(PlayLoseAnim());
        m_GameMainPanel.UpdatePullBack();

        m_GameMainPanel.StopPassTimer();

        AudioManager.PlayFailureAudio();
        FxManager.Instance.PlayLoseFx();
    }

    /// <summary>
    /// Flood fill: flagged, opened and mine cells stop it, a numbered cell is shown and stops it,
    /// and a zero cell is opened and spreads to all eight neighbours.
    /// </summary>
    private void OpenItemRecursively(int x, int y)
    {
        int idx = ConvertCoord2Idx(x, y);

        //如果是旗子，直接返回
        if (m_ItemLst[idx].IsMark())
        {
            return;
        }
        //如果已经打开，则返回
        if (m_ItemLst[idx].IsOpen())
        {
            return;
        }
        //如果为雷，则返回，因为上层保证了雷必点击，而不会被自动打开
        if (m_MineMap.IsMine(x, y))
        {
            return;
        }
        int value = m_MineMap.GetItemValue(x, y);
        if (value > 0)
        {
            m_ItemLst[idx].ShowMineCount(value);
            return;
        }

        // Opening before recursing relies on this cell reporting open afterwards, so a neighbour's
        // call back into it returns at the IsOpen check, which ends the recursion.
        m_ItemLst[idx].Open();

        //左上方
        if (x >= 1 && y >= 1)
        {
            OpenItemRecursively(x - 1, y - 1);
        }
        //正上方
        if (y >= 1)
        {
            OpenItemRecursively(x, y - 1);
        }
        //右上方
        if (x <= m_CurColumns - 2 && y >= 1)
        {
            OpenItemRecursively(x + 1, y - 1);
        }


        //左方
        if (x >= 1)
        {
            OpenItemRecursively(x - 1, y);
        }

        //右方
        if (x <= m_CurColumns - 2)
        {
            OpenItemRecursively(x + 1, y);
        }

        //坐下方
        if (x >= 1 && y <= m_CurRows - 2)
        {
            OpenItemRecursively(x - 1, y + 1);
        }

        //下方
        if (y <= m_CurRows - 2)
        {
            OpenItemRecursively(x, y + 1);
        }


        //右下方
        if (x <= m_CurColumns - 2 && y <= m_CurRows - 2)
        {
            OpenItemRecursively(x + 1, y + 1);
        }

    }



    private void ShowWinPanel()
    {
        // The callback given to the win panel starts a new game; status is already Win by then, so
        // NewGame skips the confirmation.
        m_WinPanel.Show((int)m_GameMainPanel.PassTime, () =>
        {
            NewGame();

        });

    }

    /// <summary>
    /// 是否通关
    /// </summary>
    private bool IsWin()
    {
        // Counts the cells that are not open and wins once that count is no more than the mine
        // count; e.g. with 99 mines the round is won when at most 99 cells remain closed.
        int closeCount = 0;
        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            if (!m_ItemLst[i].IsOpen())
            {
                closeCount++;
            }
        }

        //剩余的“未知”与地雷数一致时，即为通关
        return closeCount <= m_MineMap.GetMineCount();
    }

    private void OpenFirstEmptyItem()
    {
        // Searches only from the centre toward the last column and row, column by column, and
        // opens the first zero cell it finds. If that quadrant has none, nothing is opened.
        for (int i = m_CurColumns / 2; i < m_CurColumns; i++)
        {
            for (int j = m_CurRows / 2; j < m_CurRows; j++)
            {
                if(m_MineMap.GetItemValue(i, j) == 0)
                {
                    OpenItemRecursively(i, j);
                    return;
                }
            }
        }
        
    }

    /// <summary>
    /// Shows every mine cell; all the work happens in the first step, before the single yield.
    /// </summary>
    private System.Collections.IEnumerator PlayLoseAnim()
    {
        for (int i = 0; i < m_CurColumns; i++)
        {
            for (int j = 0; j < m_CurRows; j++)
            {
                if(m_MineMap.IsMine(i, j))
                {
                    int idx = ConvertCoord2Idx(i, j);
                    m_ItemLst[idx].ShowMine();
                }
            }
        }

        yield return null;
    }


    /// <summary>
    /// 转换成索引
    /// </summary>
    private int ConvertCoord2Idx(int x, int y)
    {
        // Column-major index; e.g. with 15 rows, (2, 3) maps to 2 * 15 + 3 = 33.
        return m_CurRows * x + y;
    }

    /// <summary>
    /// 转换成坐标
    /// </summary>
    private Vector2 ConvertIdx2Coord(int idx)
    {
        // Inverse of ConvertCoord2Idx: with 15 rows, 33 gives y = 33 % 15 = 3 and x = (33 - 3) /
        // 15 = 2.
        int y = idx % m_CurRows;
        int x = (idx - y) / m_CurRows;

        return new Vector2(x, y);
    }

    /// <summary>
    /// 获得按钮组件的状态
    /// </summary>
    /// <returns></returns>
    private int[] GetItemLstStatus()
    {
        // Snapshot of each cell's status in list order, which is the layout that InitByArchive and
        // PullBack read back by index.
        int[] arr = new int[m_ItemLst.Count];
        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            arr[i] = (int)m_ItemLst[i].GetItemStatus();
        }
        return arr;
    }

    /// <summary>
    /// Starts a fresh round. GetNewMap recomputes the size from the current layout, and the cell
    /// objects are rebuilt only when that size differs from the old one; otherwise the existing
    /// cells are just reset.
    /// </summary>
    private void _NewGame()
    {
        m_CurStatus = EGameStatus.Start;

        int curRows = m_CurRows;
        int curColumns = m_CurColumns;
        m_MineMap = GetNewMap();

        //存档的棋盘大小与新地图不同时，重建按钮
        if (curRows != m_CurRows || curColumns != m_CurColumns)
        {
            for (int i = 0; i < m_ItemLst.Count; i++)
            {
                Destroy(m_ItemLst[i].gameObject);
            }
            m_ItemLst.Clear();
            InitMineAreaNode(m_MineMap.HorizontalCount, m_MineMap.VerticalCount);
            UpdateMineAreaSize(m_CurRows, m_CurColumns);
        }

        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            m_ItemLst[i].Reset();
        }

        m_GameMainPanel.StartPassTimer();
        m_GameMainPanel.UpdateLeftMineCount(GameMode.Instance.MineCount);
        m_GameMainPanel.UpdatePullBack(GameMode.Instance.GetCurPullBackCount());
        m_GameMainPanel.SelectOperation(EGameOperation.eDig);


        OpenFirstEmptyItem();
    }

    /// <summary>
    /// Stops the pulsing background without jumping to its end colour, and restores the normal dig
    /// tint.
    /// </summary>
    private void HideBreathAnim()
    {
        if(m_TweenBgColor != null)
        {
            m_TweenBgColor.Kill(false);

            ImgMainArea.color = DigNormal;
            m_TweenBgColor = null;

        }
    }

    public float BreathAnimDuration = 2f;

    Color FlagBreathFrom = new Color32(255, 191, 29, 255); 
    Color FlagBreathTo = new Color32(255, 125, 33, 255); 

    Color TipBreathFrom = new Color32(63, 161, 198, 255); 
    Color TipBreathTo = new Color32(16, 123, 174, 255); 

    Color DigNormal = new Color32(255, 255, 255, 100); 
    /// <summary>
    /// The tween for the current half of the pulse; HideBreathAnim kills it, and null means no
    /// pulse is running.
    /// </summary>
    Tweener m_TweenBgColor = null;

    /// <summary>
    /// Tweens the background from one colour to the other, then on completion calls itself with the
    /// colours swapped, so it pulses until killed. Each half replaces m_TweenBgColor.
    /// </summary>
    private void ShowBreathAnim(Color from, Color to, float duration)
    {
        ImgMainArea.color = from;
        m_TweenBgColor = ImgMainArea.DOColor(to, duration);
        m_TweenBgColor.SetEase(Ease.OutCubic);
        m_TweenBgColor.OnComplete(()=>
        {
            ShowBreathAnim(to, from, duration);
        });
    }

    private void Update()
    {
        if(Input.GetKeyUp(KeyCode.Space))
        {
            // Space logs a newly generated map of the same size; the current game is not changed.
            OpenMap();
        }

        if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnNavigationBack();
        }
    }

    /// <summary>
    /// Escape closes the win panel first, then the reset-confirm panel, and leaves the game only
    /// when neither panel is open.
    /// </summary>
    private void OnNavigationBack()
    {
        if(m_WinPanel.gameObject.activeSelf)
        {
            m_WinPanel.Hide();
            return;
        }

        if(m_ResetConfirmPanel.gameObject.activeSelf)
        {
            m_ResetConfirmPanel.Hide();
            return;
        }

        LeaveGame();

    }

    /// <summary>
    /// 离开游戏
    /// </summary>
    public void LeaveGame()
    {
        // An unfinished game is saved for the mode so that Start can restore it. After a win or
        // loss the archive is cleared, which also removes the pull-back point.
        if (m_CurStatus == EGameStatus.Start)
        {
            int[] statusArr = GetItemLstStatus();
            ArchiveMgr.Instance.SaveArchive(GameMode.Instance.CurMode, m_MineMap, statusArr, m_GameMainPanel.PassTime, m_GameMainPanel.LeftMineCount, m_GameMainPanel.LeftPullBackCount);
        }
        else
        {
            ArchiveMgr.Instance.ClearArchive(GameMode.Instance.CurMode);
        }

        SceneManager.LoadSceneAsync("SelectMode");
    }

    /// <summary>
    /// 打开地图
    /// </summary>
    private void OpenMap()
    {
        MineMap mineMap = new MineMap(m_CurColumns, m_CurRows, GameMode.Instance.MineCount);

        Debug.LogFormat("{0}", mineMap.ToString());
    }

    /// <summary>
    /// Rewinds to the saved archive: cell statuses, timer and mine count come back, and the
    /// pull-back count drops by one. Cell values are read from the current map, which is the map
    /// that was saved with that archive.
    /// </summary>
    public void PullBack()
    {
        ArchiveMgr.Archive archive = ArchiveMgr.Instance.LoadArchive(GameMode.Instance.CurMode);
        if(archive == null)
        {
            Debug.LogFormat("没有存档，是不是出错了");
            return;
        }

        m_CurStatus = EGameStatus.Start;

        for (int i = 0; i < m_ItemLst.Count; i++)
        {
            Vector2 itemCoord = ConvertIdx2Coord(i);
            int value = m_MineMap.GetItemValue(itemCoord);
            m_ItemLst[i].UpdateStatus((EItemStatus)archive.StatusArr[i], value);
        }

        m_GameMainPanel.StartPassTimer(archive);
        m_GameMainPanel.UpdateLeftMineCount(archive.LeftMineCount);
        m_GameMainPanel.UpdatePullBack(m_GameMainPanel.LeftPullBackCount - 1);
    }

    /// <summary>
    /// 创建一个新的游戏
    /// </summary>
    public void NewGame()
    {
        if(m_CurStatus == EGameStatus.Start)
        {
            // A game in progress asks for confirmation, with _NewGame as the confirm callback; a
            // finished game restarts at once.
            m_ResetConfirmPanel.Show(_NewGame);
        }
        else
        {
            _NewGame();
        }
        
    }

    /// <summary>
    /// 当扫雷操作被变更
    /// </summary>
    /// <param name="gameOperation"></param>
    public void ChangeOperation(EGameOperation gameOperation)
    {
        m_CurOperation = gameOperation;

        // Any pulse from the previous mode is stopped first; flag and tip modes then each start
        // their own pulse, and dig mode has none.
        HideBreathAnim();

        if (gameOperation != EGameOperation.eDig)
        {
            if (gameOperation == EGameOperation.eFlag)
            {
                ShowBreathAnim(FlagBreathFrom, FlagBreathTo, BreathAnimDuration);
            }
            else
            {
                ShowBreathAnim(TipBreathFrom, TipBreathTo, BreathAnimDuration);
            }
        }

    }

    /// <summary>
    /// 检查是否失败
    /// </summary>
    public bool CheckIsLose()
    {
        return m_CurStatus == EGameStatus.Lose;
    }

    /// <summary>
    /// 开关快速标记
    /// </summary>
    /// <param name="open"></param>
    public void SwitchQuickMark(bool open)
    {
        m_QuickMarkFlag = open;
    }
}
