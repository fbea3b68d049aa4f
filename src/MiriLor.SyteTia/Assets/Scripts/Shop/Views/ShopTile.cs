/*
 * One purchasable shop offer. SetData fills in the price, the old and new amounts, the bonus
 * percent, VIP points, badges and an icon. A button click raises OnClick with the offer ID from
 * the latest SetData call, and it is null before SetData is first called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopTile : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private Text _price;

    [SerializeField]
    private Text _oldValue;

    [SerializeField]
    private Text _newValue;

    [SerializeField]
    private LocalizableText _bonusPercent;

    [SerializeField]
    private BonusPoints _vipPoints;

    [SerializeField]
    private GameObject _mostPopular;

    [SerializeField]
    private GameObject _bestValue;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Sprite[] _iconsByIndex;

    private string _id;

    public event Action<string> OnClick;

    protected virtual void Awake()
    {
        _button.onClick.AddListener(() => { if (OnClick != null) OnClick(_id); });
    }

    public void SetData(string id, int bonusPercent, int vipPoints, string price, long oldValue, long newValue, bool isMostPopular, bool isBestValue, int index)
    {
        _id = id;
        _price.text = price;
        _newValue.text = Utilities.FormatMoneyDelimiter(newValue);
        _oldValue.text = Utilities.FormatMoneyDelimiter(oldValue);
        // The old amount and the percent label only appear when there is a positive bonus.
        _oldValue.gameObject.SetActive(bonusPercent > 0);
        _bonusPercent.gameObject.SetActive(bonusPercent > 0);
        _bonusPercent.SetParameter(0, bonusPercent.ToString());
        _vipPoints.SetValue(vipPoints);
        _vipPoints.gameObject.SetActive(vipPoints > 0);
        _mostPopular.SetActive(isMostPopular);
        // Only one badge shows: most popular wins over best value.
        _bestValue.SetActive(isBestValue && !isMostPopular);
        if (_iconsByIndex != null && _iconsByIndex.Length > 0)
            _icon.sprite = _iconsByIndex[Mathf.Clamp(index, 0, _iconsByIndex.Length - 1)];
    }
}
