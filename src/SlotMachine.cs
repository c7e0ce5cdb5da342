/*
 * Runs a three-reel slot machine. Awake builds the reel objects and the tile grid, SetData stores
 * the callbacks and sizes each reel's symbol-index list, and ShowInit loads the reel tables for
 * the current class type. Each spin in DoSpin goes SpinInit → CreateSlotData → Gernerate, then
 * animates the reels. Gernerate takes the next pre-built 3x3 grid, writes it into the visible rows
 * of m_symbolIndex and scores five paylines into m_slotResultData. SetData and ShowInit must run
 * before DoSpin, since they create m_symbolIndex and m_slotData. Much of the state is static and
 * shared by every instance.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlotMachine : MonoBehaviour
{
    /// <summary>
    /// Sum of the pay multipliers of every winning line during an assurance run. DoSpin resets it,
    /// and the actual money is applied only in DoReelAssurance.
    /// </summary>
    private double resultReturnPay;
    /// <summary>
    /// Hit count per pay-table entry, indexed by SlotPayTableData.index. Every entry's index must
    /// fall in 0..pay table count - 1.
    /// </summary>
    private float[] resultCombination;

    public GameObject SlotTilePrefab;

    /// <summary>
    /// x is the horizontal spacing between reels and y the height of one tile, which is also each
    /// tile's Height.
    /// </summary>
    public static Vector3 CELL_SIZE = new Vector3(235.0f, 143f, 1f);

    public static Vector3 CELL_SCALE = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Number of reels. CreateSlotData also uses it as the side of its square grid, so the visible
    /// row count equals the reel count.
    /// </summary>
    public static int TOTAL_LINE = 3;
    public static int TOTAL_CELL = 7;

    public static int TOTAL_SYMBOLS = 6;

    /// <summary>
    /// Reel i gets SLOT_DEFAULT_COUNT + i * SLOT_ADD_COUNT index slots and roll steps: 15, 25 and
    /// 35. Later reels therefore stop later.
    /// </summary>
    public static int SLOT_DEFAULT_COUNT = 15;
    public static int SLOT_ADD_COUNT = 10;

    /// <summary>
    /// Gernerate scores five paylines. DoReelAssurance multiplies the stake by this value.
    /// </summary>
    public static int BET_MAX_LINE = 5;

    //DesignSlotMachineData에서 연출을 생성시 다시 체크할 횟수
    public static int SLOT_DATA_COUNT = 10;

    /// <summary>
    /// Indexed [reel, cell] and replaced by Awake, so the last instance to wake owns these static
    /// references.
    /// </summary>
    public static SlotTile[,] m_tiles = new SlotTile[TOTAL_LINE, TOTAL_CELL];

    public static Transform[] m_lines = new Transform[TOTAL_LINE];

    public static SlotLine[] m_lineList = new SlotLine[TOTAL_LINE];

    //행 배열 인덱스
    public static List<List<int>> m_symbolIndex;

    //현재 배열에서 그려지는 인덱스
    public static int m_StartIndexY;

    //프로세스 상태관련 처리
    private Action<SlotState, object> m_stateCallback;

    //결과 데이터 생성시
    private Action<SlotResultData> m_resultCallback;

    /// <summary>
    /// Created in ShowInit. It supplies the reel tables, the pay table and CheckPay, which returns
    /// null when a combination has no pay entry.
    /// </summary>
    private BaseSlotData m_slotData;

    /// <summary>
    /// Queue of pre-built 3x3 grids. CreateSlotData tops it up to SLOT_DATA_COUNT + 1 entries, and
    /// Gernerate consumes the front entry.
    /// </summary>
    public List<SlotTileData> m_slotTileDataList = new List<SlotTileData>();
 

    public static int m_bet_index = 0;

    /// <summary>
    /// Stake per line: a line's reward is m_bet_money * pay, so a stake of 100 with pay 5 adds 500.
    /// </summary>
    public static long m_bet_money = 0;

    /// <summary>
    /// Payline k (0..4) pays only while m_bet_line &gt; k. A value of 1 scores only the center row;
    /// 5 scores all lines.
    /// </summary>
    public static int m_bet_line = BET_MAX_LINE;

    /// <summary>
    /// True while any queued grid contains a line whose pay entry has sign 1. Recomputed at the end
    /// of CreateSlotData.
    /// </summary>
    public static bool m_isSign = false;

    public static bool ASSURANCE = false;
    /// <summary>
    /// Number of spins simulated per DoReelAssurance call.
    /// </summary>
    private int assurance_reel_total_count = 140608;
    /// <summary>
    /// Null between SpinInit and Gernerate. Otherwise it holds the latest spin's scored result.
    /// </summary>
    public SlotResultData m_slotResultData;

    // Data

    public void SetData(Action<SlotState, object> stateCallback, Action<SlotResultData> resultCallback)
    {
        m_stateCallback = stateCallback;
        m_resultCallback = resultCallback;

        // Rebuilt on every call. Each reel's list is filled with -1 until Gernerate writes real
        // symbols.
        m_symbolIndex = new List<List<int>>();

        for (int i = 0; i < TOTAL_LINE; ++i)
        {
            m_symbolIndex.Add(new List<int>());

            // Reel i's length is 15 + 10 * i: 15, 25 and 35.
            for (int ii = 0, iend = SLOT_DEFAULT_COUNT + (i * SLOT_ADD_COUNT); ii < iend; ++ii)
            {
                m_symbolIndex[i].Add(-1);
            }

        }
    }
    // Data End

    // Operation

    // Unity3D

    void Awake()
    {
        // Integer math gives (6 / 2) - (2 / 2) = 2, so the three result rows are indices 2, 3 and
        // 4, centered in the seven cells.
        m_StartIndexY = ((TOTAL_CELL - 1) / 2) - ((TOTAL_LINE - 1) / 2);

        m_lines = new Transform[TOTAL_LINE];
        m_lineList = new SlotLine[TOTAL_LINE];
        m_tiles = new SlotTile[TOTAL_LINE, TOTAL_CELL];

        for (int i = 0; i < TOTAL_LINE; i++)
        {
            GameObject line = new GameObject();

            line.transform.parent = transform;

            SlotLine slotLine = line.AddComponent<SlotLine>();
            slotLine.idx = i;
            m_lines[i] = line.transform;
            // x is -235, 0 and 235 for reels 0..2. y = -1001 / 2 + 71.5 = -429, so tiles at j *
            // 143 run from -429 to 429, centering the column on the parent.
            line.transform.localPosition = new Vector3((-CELL_SIZE.x) + (i * CELL_SIZE.x), (CELL_SIZE.y * TOTAL_CELL / -2) + (CELL_SIZE.y / 2), 0f);
            line.transform.localScale = Vector3.one;
            line.name = "Line" + (i + 1).ToString("000");

            slotLine.tiles = new SlotTile[TOTAL_CELL];

            for (int j = 0; j < TOTAL_CELL; j++)
            {
                // The prefab must carry a SlotTile component; otherwise newTile is null and the
                // next line throws.
                GameObject tile = UnityEngine.Object.Instantiate<GameObject>(SlotTilePrefab);

                tile.name = "Tile" + (j + 1).ToString("000");

                SlotTile newTile = tile.GetComponent<SlotTile>();

                m_tiles[i, j] = newTile;

                newTile.Height = CELL_SIZE.y;

                newTile.SlotMachine = this;

                // First Init
                int randomIndex = UnityEngine.Random.Range(0, TOTAL_SYMBOLS) % TOTAL_SYMBOLS;

                // Int Random.Range excludes its maximum, so the starting symbol is 0..5.
                newTile.SetTileSprite(randomIndex);

                newTile.SlotLine = slotLine;

                slotLine.tiles[j] = newTile;

                // Counts from the top: tile j = 0, the lowest, gets idx 6, and j = 6 gets 0.
                newTile.idx = (TOTAL_CELL - 1) - j;

                tile.transform.parent = line.transform;
                tile.transform.localPosition = new Vector3(0, j * CELL_SIZE.y, 0f);
                tile.transform.localScale = CELL_SCALE;
                tile.transform.localRotation = Quaternion.identity;
            }

            m_lineList[i] = slotLine;
        }
    }
    // Unity3D End

    // Operation
    public void ShowInit()
    {
        // Tile Spin

        for (int i = 0; i < m_lineList.Length; i++)
        {
            // Shows fresh random symbols before the new reel tables are loaded.
            for (int j = 0; j < m_lineList[i].tiles.Length; j++)
            {
                int randomIndex = UnityEngine.Random.Range(0, TOTAL_SYMBOLS) % TOTAL_SYMBOLS;

                m_lineList[i].tiles[j].SetTileSprite(randomIndex);
            }
        }

        // Slot Table Data Init
        m_slotData = BaseSlotData.Create(TOTAL_LINE, RootData.instance.m_currentClassType);

        // Drops grids drawn from the previous reel table, so the next spin rebuilds the queue from
        // m_slotData.
        m_slotTileDataList.Clear();

        List<List<int>> list = m_slotData.getReelTableDataList();

        string log = string.Empty;

        // Row count comes from reel 0, so no reel list may be longer than reel 0's.
        string[] rows = new string[list[0].Count];

        for (int i = 0; i < TOTAL_LINE; i++)
        {
            for (int j = 0; j < list[i].Count; j++)
            {
                // Transposes reels into tab-separated rows.
                rows[j] += list[i][j] + "\t";
            }
        }

        for (int i = 0; i < rows.Length; i++)
        {
            log += rows[i] + "\n";
        }

    }

    private void SpinInit()
    {
        // Runs before the reset below so the queue is never empty when Gernerate removes its front
        // entry.
        CreateSlotData();

        //상단, 현재, 하단행을 표기하기위한 행배열
        for (int i = 0; i < m_symbolIndex.Count; ++i)
        {
            // Starts each reel's read position at its last slot: 14, 24 and 34.
            m_lineList[i].readLineIndex = m_symbolIndex[i].Count - 1;

            for (int j = 0; j < m_symbolIndex[i].Count; j++)
            {
                m_symbolIndex[i][j] = -1;
            }
        }

        m_slotResultData = null;
    }

    /// <summary>
    /// 행 & 셀을 이용해서 인덱스를 가져온다
    /// type : 0 - 1, 0, 1
    /// type : 1 - 0, -1, -2
    /// type : 2 - 2, 1, 0
    /// type : 3 - 0, 0, 2
    /// type : 4 - 2, 0, 0
    /// </summary>
    /// <param name="lineIndex"></param>
    /// <param name="slotIndex"></param>
    /// <returns></returns>
    public static SlotTile GetTileToIndex(int lineIndex, int slotIndex)
    {
        return m_lineList[lineIndex].GetTile(slotIndex);
    }

    /// <summary>
    /// 인덱스를 이용해서 타입별 결과(pay)를 구한다
    /// type : 0 - 1, 0, 1
    /// type : 1 - 0, -1, -2
    /// type : 2 - 2, 1, 0
    /// type : 3 - 0, 0, 2
    /// type : 4 - 2, 0, 0
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private SlotPayTableData checkPayToType(int type)
    {
        // Offsets from m_StartIndexY pick each reel's row: type 0 is the middle row (+1), 1 the
        // top (+0), 2 the bottom (+2), 3 runs +0, +1, +2 and 4 runs +2, +1, +0. Any other type
        // returns null.
        if (type == 0)
        {
            return m_slotData.CheckPay(m_symbolIndex[0][SlotMachine.m_StartIndexY + 1], m_symbolIndex[1][SlotMachine.m_StartIndexY + 1], m_symbolIndex[2][SlotMachine.m_StartIndexY + 1]);
        }
        else if (type == 1)
        {
            return m_slotData.CheckPay(m_symbolIndex[0][SlotMachine.m_StartIndexY], m_symbolIndex[1][SlotMachine.m_StartIndexY], m_symbolIndex[2][SlotMachine.m_StartIndexY]);
        }
        if (type == 2)
        {
            return m_slotData.CheckPay(m_symbolIndex[0][SlotMachine.m_StartIndexY + 2], m_symbolIndex[1][SlotMachine.m_StartIndexY + 2], m_symbolIndex[2][SlotMachine.m_StartIndexY + 2]);
        }
        else if (type == 3)
        {
            return m_slotData.CheckPay(m_symbolIndex[0][SlotMachine.m_StartIndexY], m_symbolIndex[1][SlotMachine.m_StartIndexY + 1], m_symbolIndex[2][SlotMachine.m_StartIndexY + 2]);
        }
        else if (type == 4)
        {
            return m_slotData.CheckPay(m_symbolIndex[0][SlotMachine.m_StartIndexY + 2], m_symbolIndex[1][SlotMachine.m_StartIndexY + 1], m_symbolIndex[2][SlotMachine.m_StartIndexY]);
        }

        return null;
    }

    private void CreateSlotData()
    {
        // Starting from the current count, adds grids until there are SLOT_DATA_COUNT + 1: an
        // empty queue gets 11 new grids.
        for (int i = m_slotTileDataList.Count; i <= SLOT_DATA_COUNT; ++i)
        {
            SlotTileData slotTileData = new SlotTileData();

            // Indexed [reel, row]. Row 0 maps to m_StartIndexY in Gernerate.
            int[,] symbols = new int[TOTAL_LINE, TOTAL_LINE];

            for (int j = 0; j < TOTAL_LINE; j++)
            {
                for (int k = 0; k < TOTAL_LINE; k++)
                {
                    // Each cell is a separate pick at a random position of reel j's table list, so
                    // a value listed more often is drawn more often.
                    symbols[j, k] = m_slotData.getReelTableDataList()[j][UtilRandom.Next(0, m_slotData.getReelTableDataList()[j].Count)];
                }
            }

            // Same five lines as checkPayToType: center = type 0, top = 1, bottom = 2, cross1 = 3,
            // cross2 = 4.
            SlotPayTableData center = m_slotData.CheckPay(symbols[0, 1], symbols[1, 1], symbols[2, 1]);
            SlotPayTableData top = m_slotData.CheckPay(symbols[0, 0], symbols[1, 0], symbols[2, 0]);
            SlotPayTableData bottom = m_slotData.CheckPay(symbols[0, 2], symbols[1, 2], symbols[2, 2]);
            SlotPayTableData cross1 = m_slotData.CheckPay(symbols[0, 0], symbols[1, 1], symbols[2, 2]);
            SlotPayTableData cross2 = m_slotData.CheckPay(symbols[0, 2], symbols[1, 1], symbols[2, 0]);

            // By De Morgan, flag is true when at least one line has a pay entry with sign 1. A
            // null entry counts as no match.
            slotTileData.flag = !((center == null || center.sign != 1) && (top == null || top.sign != 1) && (bottom == null || bottom.sign != 1) && (cross1 == null || cross1.sign != 1) && (cross2 == null || cross2.sign != 1));

            slotTileData.symbols = symbols;

            // Random.Range(0, Count) excludes Count, so each new grid lands before an existing
            // one. With an empty list it goes to index 0.
            m_slotTileDataList.Insert(UnityEngine.Random.Range(0, m_slotTileDataList.Count), slotTileData);
        }

        bool hasSign = false;

        // Checks the whole queue, including grids that later spins will use.
        for (int i = 0; i < m_slotTileDataList.Count; ++i)
        {
            if(m_slotTileDataList[i].flag == true)
            {
                hasSign = true;
            }
        }

        m_isSign = hasSign;
    }

    private void Gernerate()
    {
        // Every slot gets a random reel-table symbol. The three result rows are overwritten below.
        for (int i = 0; i < m_symbolIndex.Count; ++i)
        {
            for (int j = 0; j < m_symbolIndex[i].Count; j++)
            {
                m_symbolIndex[i][j] = m_slotData.getReelTableDataList()[i][UtilRandom.Next(0, m_slotData.getReelTableDataList()[i].Count)];
            }
        }

        // Takes the front grid. CreateSlotData has just refilled the queue, so it is non-empty.
        SlotTileData slotTileData = m_slotTileDataList[0];
        m_slotTileDataList.RemoveAt(0);

        // Grid row r goes to index m_StartIndexY + r, which is 2, 3 or 4 with seven cells.
        m_symbolIndex[0][m_StartIndexY] = slotTileData.symbols[0, 0];
        m_symbolIndex[0][m_StartIndexY + 1] = slotTileData.symbols[0, 1];
        m_symbolIndex[0][m_StartIndexY + 2] = slotTileData.symbols[0, 2];

        m_symbolIndex[1][m_StartIndexY] = slotTileData.symbols[1, 0];
        m_symbolIndex[1][m_StartIndexY + 1] = slotTileData.symbols[1, 1];
        m_symbolIndex[1][m_StartIndexY + 2] = slotTileData.symbols[1, 2];

        m_symbolIndex[2][m_StartIndexY] = slotTileData.symbols[2, 0];
        m_symbolIndex[2][m_StartIndexY + 1] = slotTileData.symbols[2, 1];
        m_symbolIndex[2][m_StartIndexY + 2] = slotTileData.symbols[2, 2];

        SlotPayTableData type0 = m_slotData.CheckPay(m_symbolIndex[0][m_StartIndexY + 1], m_symbolIndex[1][m_StartIndexY + 1], m_symbolIndex[2][m_StartIndexY + 1]);
        SlotPayTableData type1 = m_slotData.CheckPay(m_symbolIndex[0][m_StartIndexY], m_symbolIndex[1][m_StartIndexY], m_symbolIndex[2][m_StartIndexY]);
        SlotPayTableData type2 = m_slotData.CheckPay(m_symbolIndex[0][m_StartIndexY + 2], m_symbolIndex[1][m_StartIndexY + 2], m_symbolIndex[2][m_StartIndexY + 2]);
        SlotPayTableData type3 = m_slotData.CheckPay(m_symbolIndex[0][m_StartIndexY], m_symbolIndex[1][m_StartIndexY + 1], m_symbolIndex[2][m_StartIndexY + 2]);
        SlotPayTableData type4 = m_slotData.CheckPay(m_symbolIndex[0][m_StartIndexY + 2], m_symbolIndex[1][m_StartIndexY + 1], m_symbolIndex[2][m_StartIndexY]);

        m_slotResultData = new SlotResultData();

        // Center line. correctTileList maps the line type to the row index on each reel.
        if (type0 != null && type0.pay > 0 && m_bet_line > 0)
        {
            List<int> line = new List<int>();
            line.Add(SlotMachine.m_StartIndexY + 1);
            line.Add(SlotMachine.m_StartIndexY + 1);
            line.Add(SlotMachine.m_StartIndexY + 1);

            m_slotResultData.reward += SlotMachine.m_bet_money * type0.pay;
            m_slotResultData.correctTileList.Add(0, line);
            m_slotResultData.payTableDataList.Add(type0);

            if (ASSURANCE)
            {
                // Counts a hit for this pay entry and adds its multiplier for the assurance
                // report.
                resultCombination[type0.index]++;
                resultReturnPay += type0.pay;
            }
        }

        // Top row, scored only with two or more bet lines.
        if (type1 != null && type1.pay > 0 && m_bet_line > 1)
        {
            List<int> line = new List<int>();

            line.Add(SlotMachine.m_StartIndexY);
            line.Add(SlotMachine.m_StartIndexY);
            line.Add(SlotMachine.m_StartIndexY);

            m_slotResultData.reward += SlotMachine.m_bet_money * type1.pay;
            m_slotResultData.correctTileList.Add(1, line);
            m_slotResultData.payTableDataList.Add(type1);

            if (ASSURANCE)
            {
                resultCombination[type1.index]++;
                resultReturnPay += type1.pay;
            }
        }

        // Bottom row, scored only with three or more bet lines.
        if (type2 != null && type2.pay > 0 && m_bet_line > 2)
        {
            List<int> line = new List<int>();
            line.Add(SlotMachine.m_StartIndexY + 2);
            line.Add(SlotMachine.m_StartIndexY + 2);
            line.Add(SlotMachine.m_StartIndexY + 2);

            m_slotResultData.reward += SlotMachine.m_bet_money * type2.pay;
            m_slotResultData.correctTileList.Add(2, line);
            m_slotResultData.payTableDataList.Add(type2);

            if (ASSURANCE)
            {
                resultCombination[type2.index]++;
                resultReturnPay += type2.pay;
            }
        }

        // Diagonal from the top of reel 0 to the bottom of reel 2, needing four bet lines.
        if (type3 != null && type3.pay > 0 && m_bet_line > 3)
        {
            List<int> line = new List<int>();
            line.Add(SlotMachine.m_StartIndexY);
            line.Add(SlotMachine.m_StartIndexY + 1);
            line.Add(SlotMachine.m_StartIndexY + 2);

            m_slotResultData.reward += SlotMachine.m_bet_money * type3.pay;
            m_slotResultData.correctTileList.Add(3, line);
            m_slotResultData.payTableDataList.Add(type3);

            if (ASSURANCE)
            {
                resultCombination[type3.index]++;
                resultReturnPay += type3.pay;
            }
        }

        // Diagonal from the bottom of reel 0 to the top of reel 2, needing all five bet lines.
        if (type4 != null && type4.pay > 0 && m_bet_line > 4)
        {
            List<int> line = new List<int>();
            line.Add(SlotMachine.m_StartIndexY + 2);
            line.Add(SlotMachine.m_StartIndexY + 1);
            line.Add(SlotMachine.m_StartIndexY);

            m_slotResultData.reward += SlotMachine.m_bet_money * type4.pay;
            m_slotResultData.correctTileList.Add(4, line);
            m_slotResultData.payTableDataList.Add(type4);

            if (ASSURANCE)
            {
                resultCombination[type4.index]++;
                resultReturnPay += type4.pay;
            }
        }
    }

    public void DoSpin()
    {
        // The simulation path needs m_slotData from ShowInit and reports through the result
        // callback with null, so that callback must accept null.
        if (ASSURANCE)
        {
            resultReturnPay = 0;
            resultCombination = new float[m_slotData.getPayTableDataList().Count];

            DoReelAssurance();
            m_resultCallback(null);
        }
        else
        {
            // The result is fixed before any reel moves. The animation only shows it.
            SpinInit();

            Gernerate();

            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_REEL_START, SoundLayer.Game, SoundTag.Slot);
            BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_REEL_PLAY, SoundLayer.Game, SoundTag.Slot);

            for (int i = 0; i < TOTAL_LINE; i++)
            {
                // The for variable is shared across iterations, so each lambda captures this
                // per-iteration local instead.
                Transform line = m_lines[i];

                // Counts of 15, 25 and 35 give 14, 24 and 34 roll steps, 0.06 s apart. The reels
                // stop after about 0.84 s, 1.44 s and 2.04 s.
                StartCoroutine(repeatAction(0.06f, SLOT_DEFAULT_COUNT + (SLOT_ADD_COUNT * i), () => {
                    // Sent with DontRequireReceiver, so a line without a RollCells handler raises
                    // no error.
                    line.SendMessage("RollCells", true, SendMessageOptions.DontRequireReceiver);
                }, () => { }, () => {

                    SlotLine sLine = line.GetComponent<SlotLine>();

                    BaseSingleton<MgrSound>.Instance.PlaySound(CommonSound.SLOT_REEL_STOP, SoundLayer.Game, SoundTag.Slot);

                    // Reel 2 has the largest count and stops last. The result is reported there,
                    // before its final RollCells(false).
                    if (sLine.idx == ((TOTAL_LINE) - 1))
                    {
                        m_resultCallback(m_slotResultData);
                    }

                    line.SendMessage("RollCells", false, SendMessageOptions.DontRequireReceiver);
                }));
            }

            // The loop sound stops at a fixed 2.5 s, not when the last reel stops.
            StartCoroutine(delayAction(2.5f, () =>
            {
                BaseSingleton<MgrSound>.Instance.StopSound(CommonSound.SLOT_REEL_PLAY, SoundLayer.Game);

            }));
        }
    }

    IEnumerator delayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    IEnumerator repeatAction(float dTime, int count, Action callback1, Action callback2, Action callback3)
    {
        // Trace with count 3: callback1 runs, then after a wait callback1 runs again, followed by
        // callback2. After another wait, callback3 runs. A count of 1 or less runs only callback3.
        if (count > 1)
        {
            callback1();
        }
        else
        {
            callback3();
        }

        if (--count > 0)
        {
            if (count == 1)
            {
                callback2();
            }

            yield return new WaitForSeconds(dTime);
            // Each step starts a new coroutine instead of looping, passing along the
            // already-decremented count.
            StartCoroutine(repeatAction(dTime, count, callback1, callback2, callback3));
        }
    }

    private void DebugLogSlot()
    {
        string log = " <SLOT RESULT> ";

        // Data
        if (m_slotResultData != null)
        {
            // One entry per winning line of the last spin.
            for (int i = 0; i < m_slotResultData.payTableDataList.Count; ++i)
            {
                log += "[index:" + m_slotResultData.payTableDataList[i].index + ",pay:" + m_slotResultData.payTableDataList[i].pay + "], ";
            }
        }

        // Slot Table Data
        log += "\n----- SymbolTable -----\n";

        for (int i = 0; i < m_slotData.getSymbolTableDataList().Count; i++)
        {
            SlotSymbolTableData slotData = m_slotData.getSymbolTableDataList()[i];

            log += slotData.index + " " + slotData.symbol + " " + slotData.reel0 + ", " + slotData.reel1 + ", " + slotData.reel2 + "\n";
        }

        log += "----- ProbTable -----\n";
        List<string> probTable = new List<string>();

        // Transposes reel lists into rows. Reel 0 sets the row count, so no later reel may be
        // longer.
        for (int i = 0; i < m_slotData.getReelTableDataList().Count; i++)
        {
            for (int j = 0; j < m_slotData.getReelTableDataList()[i].Count; j++)
            {
                if (i == 0)
                {
                    probTable.Add(m_slotData.getReelTableDataList()[i][j] + string.Empty);
                }
                else
                {
                    probTable[j] += "\t" + m_slotData.getReelTableDataList()[i][j];
                }
            }
        }

        for (int i = 0; i < probTable.Count; i++)
        {
            log += probTable[i] + "\n";
        }

        Debug.Log(log);
    }

    private void DoReelAssurance()
    {
        // Each pass is a full spin without animation. Statistics build up through the ASSURANCE
        // branches in Gernerate.
        for (int i = 0; i < assurance_reel_total_count; ++i)
        {
            SpinInit();
            Gernerate();
        }

        string str = string.Empty;

        str += "\tCOMBNATION\tRATE";
        str += "\n총합\t\t[{0}]";
        float sum_rate = 0f;

        for (int i = 0; i < resultCombination.Length; ++i)
        {
            float value = resultCombination[i];
            // Hits divided by spins and by five lines: 7030 hits in 140608 spins give about 0.01.
            float rate = (resultCombination[i] / (float)assurance_reel_total_count / 5f);
            sum_rate += rate;

            str += "\n" + m_slotData.getPayTableDataList()[i].index + "\t" + value + "\t" + rate.ToString("##.######") + "(%)";
        }

        str += "\n\tPAY\tRATE";
        // The stake counts BET_MAX_LINE lines for every spin.
        double sum_bet = m_bet_money * BET_MAX_LINE * assurance_reel_total_count;
        // resultReturnPay holds multipliers, so multiplying by the stake gives the money won. With
        // a stake of zero, returnRate is 0 / 0, which is NaN.
        var sum_pay = resultReturnPay * m_bet_money;
        var returnRate = sum_pay / sum_bet;

        str += "\n\t" + sum_pay.ToString() +"-/-"+ sum_bet.ToString() + "\t" + returnRate.ToString("##.##") + "(%)";

        // Fills the {0} placeholder on the total line with the summed rate.
        str = string.Format(str, sum_rate.ToString("##.######") + "(%)");

        Debug.Log(str);
    }
    // Operation End
}
