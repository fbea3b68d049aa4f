/*
 * Shows an image downloaded from a URL in a UI Image. Setting URL stops any running download, then
 * shows one of three things: the sprite the image had before its first URL (for an empty URL), a
 * sprite from the cache shared by all instances, or a new download. While the component is
 * inactive, the download waits in _pending until Update starts it. A download stopped by OnDisable
 * is marked pending again, so it restarts when the component is re-enabled. A finished download is
 * cached by URL and shown only if it is still the current URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SpriteFromUrlDownloader : Image
{
    /// <summary>
    /// Static and keyed by URL, so a sprite downloaded once is reused by every instance; entries
    /// are only ever added.
    /// </summary>
    private static readonly Dictionary<string, Sprite> _cache = new Dictionary<string, Sprite>();

    private Sprite _defaultSprite;
    private bool _initialized;
    private string _url;
    private bool _pending;
    private Coroutine _download;
    private bool _nativeSize;

    /// <summary>Sizes the image to each sprite it gets, as SetNativeSize() does once.</summary>
    public void SetNativeSize(bool nativeSize)
    {
        _nativeSize = nativeSize;
        if (nativeSize)
            SetNativeSize();
    }

    public string URL
    {
        get { return _url; }
        set
        {
            // Runs before _url changes, so the sprite set in the editor is kept as the fallback
            // for an empty URL.
            Initialize();
            _url = value;
            if (_download != null)
            {
                StopCoroutine(_download);
                _download = null;
            }
            if (string.IsNullOrEmpty(_url))
            {
                _pending = false;
                sprite = _defaultSprite;
            }
            else if (_cache.TryGetValue(_url, out Sprite cached))
            {
                _pending = false;
                sprite = cached;
            }
            else if (isActiveAndEnabled)
            {
                _download = StartCoroutine(Download(_url));
            }
            else
            {
                // Unity cannot start a coroutine on an inactive object, so the start is deferred
                // to Update, which runs only while the component is active.
                _pending = true;
            }
        }
    }

    private void Initialize()
    {
        if (_initialized)
            return;
        _initialized = true;
        _defaultSprite = sprite;
    }

    private void Update()
    {
        if (_pending)
        {
            _pending = false;
            _download = StartCoroutine(Download(_url));
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (_download != null)
        {
            StopCoroutine(_download);
            _download = null;
            _pending = true;
        }
    }

    private IEnumerator Download(string url)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            _download = null;
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogWarning("Image download failed: " + url + " " + request.error);
                yield break;
            }
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(request.downloadHandler.data))
                yield break;
            Sprite downloaded = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            _cache[url] = downloaded;
            // The URL may have changed since this request began; the sprite is cached either way.
            if (url == _url)
            {
                sprite = downloaded;
                if (_nativeSize)
                    SetNativeSize();
            }
        }
    }
}
