/*
 * Places a single dealer button over one of the seat anchor transforms. When SlotCount changes,
 * GameTableViewUtilities.CreateSlotTransforms rebuilds _currentTransformSet from the 2-, 6- or
 * 10-seat prefab under the anchors parent. A change of slot count, dealer or seat offset then maps
 * the dealer's board index to a view index and moves the button there. The serialized
 * _dealerButtonPrefab object itself is shown, hidden and moved; no copy of it is made.
 */
using UnityEngine;

public class GameTableDealerButtonContainerView : View<GameTableDealerButtonContainerModel, EmptyController<GameTableDealerButtonContainerModel>>
{
    [SerializeField]
    protected   GameObject           _dealerButtonPrefab;
    [SerializeField]
    protected   RectTransform        _dealerButtonTransformsParent;
    [SerializeField]
    protected   TransformSet         _2TransformSetPrefab;
    [SerializeField]
    protected   TransformSet         _6TransformSetPrefab;
    [SerializeField]
    protected   TransformSet         _10TransformSetPrefab;
    protected   TransformSet         _currentTransformSet;

    /// <summary>
    /// Indices of 10 or more and negative indices hide the button; 0 to 9 look up an anchor and
    /// hide the button if there is none.
    /// </summary>
    protected virtual void SetDealerButtonIndex(int index)
    {
        if (index >= 10)
        {
            _dealerButtonPrefab.SetActive(false);
        }
        else if (index >= 0)
        {
            _dealerButtonPrefab.SetActive(true);
            
            RectTransform dealerButtonTransform = GetDealerButtonTransform(index);
            if (dealerButtonTransform != null)
            {
                // Copying the world position lands the button on the anchor whatever its parent
                // hierarchy.
                _dealerButtonPrefab.transform.position = dealerButtonTransform.position;
            }
            else
            {
                _dealerButtonPrefab.SetActive(false);
            }
        }
        else
        {
            _dealerButtonPrefab.SetActive(false);
        }
    }

    protected override void Bind()
    {
        base.Bind();

        Model.SlotCount.AddListener((value) =>
        {
            // The anchor set must be rebuilt before UpdateDealerButton, because the button's
            // position is looked up in _currentTransformSet.
            _currentTransformSet = GameTableViewUtilities.CreateSlotTransforms(_currentTransformSet, 
                Model.SlotCount.Value, _2TransformSetPrefab, _6TransformSetPrefab, _10TransformSetPrefab, _dealerButtonTransformsParent);
            UpdateDealerButton();
        }, true);
        Model.Dealer.AddListener((value) =>
        {
            UpdateDealerButton();
        }, true);
        Model.SlotSeatOffset.AddListener((value) =>
        {
            UpdateDealerButton();
        }, true);
    }

    protected override void Unbind()
    {
        base.Unbind();

        // The lambdas added in Bind keep no stored reference, so they are removed through this
        // call with the view passed in.
        Model.SlotCount.RemoveAllListeners(this);
        Model.Dealer.RemoveAllListeners(this);
        Model.SlotSeatOffset.RemoveAllListeners(this);
    }

    /// <summary>
    /// Returns the anchor at that index in the current set; callers in this class pass only 0 to 9.
    /// </summary>
    public RectTransform GetDealerButtonTransform(int index)
    {
        return _currentTransformSet.Transforms[index];
    }

    private void UpdateDealerButton()
    {
        // Converts the dealer's board seat to an on-screen seat using the offset and layout, and
        // the result is checked against 0 to 9 before use.
        int    index     = GameTableViewUtilities.BoardIndexToViewIndexTransform(Model.Dealer.Value, Model.SlotSeatOffset.Value, Model.SlotCount.Value);

        if (index >= 0 && index < 10)
        {
            _dealerButtonPrefab.SetActive(true);
            SetDealerButtonIndex(index);
        }
        else
        {
            _dealerButtonPrefab.SetActive(false);
        }
    }
}
