/*
 * Base class for cash grind cards and rings. It holds the item and milestone numbers, the
 * claimed/locked/active/ready flags, the progress value and the prizes, plus virtual hooks that
 * subclasses fill in. RotateCard gives every subclass the same flip animation around its
 * UpdateCard redraw.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class CashGrindItem : MonoBehaviour
{
    /// <summary>
    /// Length of each half of the flip, so a full flip takes 0.6 seconds.
    /// </summary>
    private const float ROTATE_ITEM_DURATION = 0.3f;

    protected int _itemNumber;
    protected int _milestoneNumber;

    [SerializeField] protected Image _padlock;
    [SerializeField] protected Color _inactiveColor;

    protected Button _button;
    protected List<CashGrindPrize> _prizes;

    protected bool _claimed = false;
    protected bool _locked = false;
    protected bool _active = false;
    protected float _progress = 0;
    protected bool _readyToClaim = false;

    public int ItemNumber
    {
        get { return _itemNumber; }
        set { _itemNumber = value; }
    }

    public void UpdateMilestoneNumber(int milestoneNumber)
    {
        _milestoneNumber = milestoneNumber;
    }

    public virtual void SetView()
    {
    }

    public virtual void UpdatePrizes(List<CashGrindPrize> prizes)
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnItemClick()
    {
    }

    protected virtual void UpdateCard()
    {
    }

    protected void RotateCard()
    {
        // Squeezes the width to 0.1 and back using two yoyo loops; OnStepComplete runs UpdateCard
        // after each half, so the content changes while the card is at its narrowest and is
        // redrawn once more at the end.
        transform.DOScaleX(0.1f, ROTATE_ITEM_DURATION).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InExpo).OnStepComplete(UpdateCard);
    }
}
