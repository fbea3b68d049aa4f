/*
 * Shows one card as a face image plus an optional back image and can fade both with DOTween.
 * Setting Card reloads both sprites from the DeckManager for the configured size type. Setting
 * Reverse switches which of the two images is active. UpdateSprite ends by re-applying the stored
 * Reverse flag, so loading sprites never changes which side shows. FadeCard tweens the alpha of
 * both images together and can play a sound when the face fade starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardRenderer : MonoBehaviour
{
    [SerializeField]
    private CardSizeType _cardSizeType;

    [SerializeField]
    private Image _cardImage;

    [SerializeField]
    private Image _cardReverseImage;

    /// <summary>
    /// Current card; null means no card, which clears both sprites in UpdateSprite.
    /// </summary>
    private Card _card;

    /// <summary>
    /// Which side to show; kept here so UpdateSprite can re-apply it after swapping sprites.
    /// </summary>
    private bool _reverse;

    public Card Card
    {
        get
        {
            return this._card;
        }
        set
        {
            this._card = value;
            // Any card assignment, including null, reloads the sprites right away.
            this.UpdateSprite();
        }
    }

    public bool Reverse
    {
        get
        {
            return this._reverse;
        }
        set
        {
            this._reverse = value;
            this.SetReverseVisible(value);
        }
    }

    public Image CardReverseImage
    {
        get
        {
            return this._cardReverseImage;
        }
    }

    public Image CardImage
    {
        get
        {
            return this._cardImage;
        }
    }

    public virtual void Awake()
    {
        // Starts face-up, then loads sprites; UpdateSprite applies the stored _reverse flag
        // afterwards.
        this.SetReverseVisible(false);
        this.UpdateSprite();
    }

    public void FadeCard(float targetAlpha, float animationTime, float animationDelay, string tableGID = "", SoundName name = SoundName.empty)
    {
        // Without a card nothing fades and no sound plays.
        if (!(this._card == null))
        {
            if (this._cardImage)
            {
                // DOKill(true) completes any running tween first, so the new fade starts from that
                // tween's final alpha instead of stacking on it.
                this._cardImage.DOKill(true);
                this._cardImage.DOFade(targetAlpha, animationTime).SetEase(Ease.Linear).SetDelay(animationDelay).OnStart(delegate ()
                {
                    // Sound plays only when a table id is given, and it plays at tween start,
                    // after the delay.
                    if (tableGID != string.Empty)
                    {
                        Singleton<SoundManager>.Instance.PlaySound(name, SoundType.SFX, tableGID);
                    }
                });
            }
            if (this._cardReverseImage)
            {
                this._cardReverseImage.DOKill(true);
                // The back fades with the same timing as the face but plays no sound.
                this._cardReverseImage.DOFade(targetAlpha, animationTime).SetEase(Ease.Linear).SetDelay(animationDelay);
            }
        }
    }

    public virtual void UpdateSprite()
    {
        if (this._card == null)
        {
            // _cardImage is used without a null check here, so it must be assigned; the back image
            // is optional.
            this._cardImage.sprite = null;
        }
        else
        {
            this._cardImage.sprite = Singleton<DeckManager>.Instance.GetCardSprite(this._card, this._cardSizeType);
        }
        if (this._cardReverseImage)
        {
            if (this._card == null)
            {
                this._cardReverseImage.sprite = null;
            }
            else
            {
                // Every non-null card gets the same back sprite, looked up as a card of rank X and
                // suit X at this renderer's size.
                this._cardReverseImage.sprite = Singleton<DeckManager>.Instance.GetCardSprite(new Card(global::Card.RankType.X, global::Card.SuitType.X), this._cardSizeType);
            }
        }
        // Re-applies the side so the active image matches _reverse after the sprites change.
        this.SetReverseVisible(this._reverse);
    }

    private void SetReverseVisible(bool mode = false)
    {
        // With no back image assigned this does nothing, and the face keeps its current active
        // state.
        if (this._cardReverseImage)
        {
            this._cardReverseImage.gameObject.SetActive(mode);
            this._cardImage.gameObject.SetActive(!mode);
        }
    }
}
