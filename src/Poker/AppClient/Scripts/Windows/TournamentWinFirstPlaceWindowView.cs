/*
 * First-place variant of the tournament win window. It plays a glow animation in Awake and shows
 * the podium players' nicknames and avatars. Avatar fields are observable, so each downloader's
 * URL follows later model changes, while nicknames are copied once. In heads-up games the third
 * player's avatar object and nickname are hidden, and its avatar field is neither bound nor
 * unbound. UpdateWinText is overridden with an empty body, so this view does no win-text update of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentWinFirstPlaceWindowView : TournamentWinWindowView
{
    [SerializeField]
    private SpriteFromUrlDownloader _firstPlayerAvatarImage;
    [SerializeField]
    private SpriteFromUrlDownloader _secondPlayerAvatarImage;
    [SerializeField]
    private SpriteFromUrlDownloader _thirdPlayerAvatarImage;

    [SerializeField]
    private Text _firstPlayerNick;
    [SerializeField]
    private Text _secondPlayerNick;
    [SerializeField]
    private Text _thirdPlayerNick;

    [SerializeField]
    private Glower _winGlow;
    [SerializeField]
    private GameObject _thirdPlayer;

    protected override void Awake()
    {
        base.Awake();
        ShowWinning();
    }

    protected override void Bind()
    {
        base.Bind();

        Model.FirstPlayerAvatar.AddListener((string value) =>
        {
            _firstPlayerAvatarImage.URL = value;
        });
        Model.SecondPlayerAvatar.AddListener((string value) =>
        {
            _secondPlayerAvatarImage.URL = value;
        });

        _firstPlayerNick.text = Model.FirstPlayerNick;
        _secondPlayerNick.text = Model.SecondPlayerNick;

        // HeadsUp is read in both Bind and Unbind. It must not change in between, or the third
        // avatar listener would be removed when it was never added, or left attached.
        if (!Model.HeadsUp)
        {
            _thirdPlayerNick.text = Model.ThirdPlayerNick;
            Model.ThirdPlayerAvatar.AddListener((string value) =>
            {
                _thirdPlayerAvatarImage.URL = value;
            });
        }
        else
        {
            _thirdPlayer.SetActive(false);
            _thirdPlayerNick.gameObject.SetActive(false);
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        Model.FirstPlayerAvatar.RemoveAllListeners(this);
        Model.SecondPlayerAvatar.RemoveAllListeners(this);

        if (!Model.HeadsUp)
        {
            Model.ThirdPlayerAvatar.RemoveAllListeners(this);
        }
    }

    protected override void UpdateWinText()
    {
    }

    private void ShowWinning()
    {
        _winGlow.GlowAnimation();
    }
    
}
