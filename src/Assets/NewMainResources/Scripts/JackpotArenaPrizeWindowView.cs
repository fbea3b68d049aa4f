/*
 * Runs a jackpot prize reveal: a column of prize rows scrolls like a slot reel, stops, and then
 * the pot total is shown. The model carries the table id, the prize amounts and the pot total.
 * StartAnimation must be called after the model is set; it builds a weighted list of prize values,
 * shuffles it, inserts the pot total, and then tweens the row container while recycling a fixed
 * set of row objects. A 7-second timer started in Awake closes the window, and every close, by
 * button or by timer, stops that timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class JackpotArenaPrizeWindowModel : Model
{
    public string TableGID;
    public int TemplateID;
    public long PotTotal;
    public List<long> PrizesList;

    public JackpotArenaPrizeWindowModel()
	{
	}

    /// <summary>
    /// Scans for the largest prize; an empty list returns long.MinValue, and a null list throws in
    /// the foreach.
    /// </summary>
    public long MaxPrize()
    {
        long maxPrize = long.MinValue;
        foreach (long prize in PrizesList)
        {
            if (prize > maxPrize)
            {
                maxPrize = prize;
            }
        }
        return maxPrize;
    }
}

public class JackpotArenaPrizeWindowView : BaseWindowView<JackpotArenaPrizeWindowModel, EmptyController<JackpotArenaPrizeWindowModel>>
{
    #region Declarations

    [SerializeField]
    private Text _prizeText;
    [SerializeField]
    private Text _maxPrizeText;
    [SerializeField]
    private Text _questionMark;
    [SerializeField]
    private Image _gamechips;
    [SerializeField]
    private GameObject _randomRows;
    [SerializeField]
    private Sprite[] _prize_BG;
    [SerializeField]
    private GameObject[] _priceItemList;
    [SerializeField]
    private Button _playNowButton;

    /// <summary>
    /// Sets how many copies of each prize go on the reel, by the prize's position in the model
    /// list: the first appears 12 times and the sixth once, so six prizes give 31 entries.
    /// </summary>
    private readonly int[] MultiplierCount = { 12, 9, 4, 3, 2, 1 };
    private List<long> _prizeList = new List<long>();
    private List<long> _randomPrizeList = new List<long>();
    private List<Text> _randomRowsValue = new List<Text>();
    private List<GameObject> _rows = new List<GameObject>();
    /// <summary>
    /// Maps each prize amount to a background sprite index by its rank in ascending order; ranks
    /// past the last sprite all share the last one.
    /// </summary>
    private Dictionary<long, int> _prizeToSpriteMap = new Dictionary<long, int>();
    private Coroutine _countDown;

    #endregion

    #region Animation

    /// <summary>
    /// Call after the model is set: PreparationToAnimation fills the reel values, which
    /// DrawingAnimationStart needs before it lays out the rows.
    /// </summary>
    public void StartAnimation()
    {
        PreparationToAnimation();
        DrawingAnimationStart();
        Singleton<SoundManager>.Instance.PlaySound(SoundName.prize_wheel, SoundType.SFX, Model.TableGID);
    }

    protected override void Awake()
    {
        base.Awake();

        //Add ItemList
        foreach (GameObject item in _priceItemList)
        {
            // Row i shows its value through the first Text under it, so _rows and _randomRowsValue
            // share indexes with _priceItemList.
            _randomRowsValue.Add(item.GetComponentInChildren<Text>());
            _rows.Add(item);
        }

        _playNowButton.onClick.AddListener(CloseWindow);
        _randomRows.SetActive(false);
        // Zero-duration fades set the chips image to 0.4 alpha and hide the prize text at once;
        // DrawingAnimationEnd fades both in.
        _gamechips.DOFade(0.4f, 0.0f);
        _prizeText.DOFade(0.0f, 0.0f);
        _questionMark.gameObject.transform.DOScale(1.2f, 0.75f).SetEase(Ease.OutElastic).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        // Runs on the global runner rather than on this object; only StopTimer, reached through
        // CloseWindow, ends it.
        _countDown = Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(ClosingTimer());
    }

    protected override void OnDestroy()
    {
        _playNowButton.onClick.RemoveListener(CloseWindow);
    }

    /// <summary>
    /// Calls CloseWindow every 7 seconds until stopped; because CloseWindow stops this coroutine,
    /// it normally fires once.
    /// </summary>
    private IEnumerator ClosingTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(7);
            CloseWindow();
        }
    }

    private void StopTimer()
    {
        if (_countDown != null)
        {
            Singleton<GlobalCoroutineRunner>.Instance.StopCoroutine(_countDown);
            _countDown = null;
        }
    }

    private void PreparationToAnimation()
    {
        // This is the same list instance as the model's, so the later Sort also reorders
        // Model.PrizesList.
        _prizeList = Model.PrizesList;
        _maxPrizeText.text = Utilities.FormatMoneyDelimiter(Model.MaxPrize());
        CreateRandomMultiplierList();
        ShuffleRandomMultiplierList();
    }

    private void DrawingAnimationStart()
    {
        if (!_randomRows.activeSelf)
        {
            _randomRows.SetActive(true);
        }

        // The reel starts at y 127 and, after a 1 s delay, moves over 4 s to (count - 6) row
        // heights; with 32 values that is 26 * 195 = 5070.
        _randomRows.transform.DOLocalMoveY(127, 0);
        float rowHeight = 195;
        float toPosition = (_randomPrizeList.Count-6) * rowHeight;
        float time = 4.0f;
        float nextRow = rowHeight * 2;
        int rowNo = 0;

        SetupPrizesItems();

        _randomRows.transform.DOLocalMoveY(toPosition, time).SetEase(Ease.OutBack, 1.0f).OnUpdate(delegate ()
        {
            // Each time the reel passes another row height, starting at two rows (390), the top
            // row is recycled with the next unused value. Recycling stops once no more than six
            // values remain past rowNo.
            if (_randomRows.transform.localPosition.y > nextRow && _randomPrizeList.Count > rowNo + 6)
            {
                nextRow += rowHeight;
                GameObject mostUpItem = _rows[rowNo % _randomRowsValue.Count];
                // With N row objects spaced one row height apart, moving a row down by N * 195
                // places it directly below the lowest row.
                mostUpItem.transform.localPosition = new Vector3(mostUpItem.transform.localPosition.x, mostUpItem.transform.localPosition.y - _rows.Count * rowHeight, mostUpItem.transform.localPosition.z);
                // Row rowNo % N receives value N + rowNo, so value indexes carry on from the
                // initial fill of 0..N-1.
                UpdateItemValue((rowNo % _randomRowsValue.Count), _randomRowsValue.Count + rowNo);
                rowNo++;
            }
        })
        .OnStart(delegate ()
        {
            Singleton<SoundManager>.Instance.PlaySound(SoundName.prize_wheel, SoundType.SFX, "CONTEXT_GLOBAL");
        })
        .OnComplete(delegate ()
        {
            DrawingAnimationEnd();
            Singleton<SoundManager>.Instance.FadeOutToStopSound(SoundName.prize_wheel, "CONTEXT_GLOBAL");
            Singleton<SoundManager>.Instance.PlaySound(SoundName.prize_wheel_final, SoundType.SFX, "CONTEXT_GLOBAL");
        })
        .SetDelay(1.0f);
    }

    private void SetupPrizesItems()
    {
        //Multiplier sort by Prise
        _prizeList.Sort();
        for (int i = 0; i < _prizeList.Count; i++)
        {
            // Dictionary.Add throws if two prizes have the same amount.
            _prizeToSpriteMap.Add(_prizeList[i], i > _prize_BG.Length - 1 ? _prize_BG.Length - 1 : i);
        }
        for (int i = 0; i < _randomRowsValue.Count; i++)
        {
            UpdateItemValue(i, i);
        }
    }

    private void UpdateItemValue(int itemID, int valueID)
    {
        _randomRowsValue[itemID].text = Utilities.FormatMoneyDelimiter(_randomPrizeList[valueID]);
        // Every reel value, PotTotal included, must be a key of the map, or the lookup throws.
        _priceItemList[itemID].GetComponent<Image>().sprite = _prize_BG[_prizeToSpriteMap[_randomPrizeList[valueID]]];
    }

    private void DrawingAnimationEnd()
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundName.prize_wheel_final, SoundType.SFX, Model.TableGID);

        _priceItemList[0].GetComponentInChildren<Text>().transform.parent.DOScale(1.5f,1.25f).SetEase(Ease.OutElastic);
        _questionMark.gameObject.transform.DOKill();
        _questionMark.gameObject.SetActive(false);
        _gamechips.DOFade(1.0f, 0.25f);
        _prizeText.text = Utilities.FormatMoneyDelimiter(Model.PotTotal);
        _prizeText.DOFade(1.0f, 0.25f);
    }

    private void ShuffleRandomMultiplierList()
    {
        for (int i = 0; i < _randomPrizeList.Count; i++)
        {
            // Swaps each position with a random index anywhere in the list; the int overload of
            // Range excludes its upper bound.
            int randomIndex = UnityEngine.Random.Range(0, _randomPrizeList.Count);
            long temporaryValue = _randomPrizeList[randomIndex];
            _randomPrizeList[randomIndex] = _randomPrizeList[i];
            _randomPrizeList[i] = temporaryValue;
        }

        // Inserts the pot total so that four values follow it; the list needs at least four
        // entries, or Insert throws.
        _randomPrizeList.Insert(_randomPrizeList.Count - 4, Model.PotTotal);
    }

    private void CreateRandomMultiplierList()
    {
        _randomPrizeList.Clear();
        for (int i = 0; i < MultiplierCount.Length; i++)
        {
            for (int j = 0; j < MultiplierCount[i]; j++)
            {
                // Prizes beyond the sixth are ignored and absent ones add nothing; e.g. three
                // prizes give 12 + 9 + 4 = 25 entries.
                if (i < _prizeList.Count)
                {
                    _randomPrizeList.Add(_prizeList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Stops the auto-close timer first, so the coroutine cannot call CloseWindow again.
    /// </summary>
    public override void CloseWindow()
    {
        StopTimer();
        base.CloseWindow();
    }

    #endregion
}
