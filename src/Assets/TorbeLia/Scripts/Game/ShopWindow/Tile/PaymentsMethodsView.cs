/*
 * Adds a payment-method logo: it clones the template, sets its URL, parents it here and resets its
 * transform.
 */
using UnityEngine;

public class PaymentsMethodsView : MonoBehaviour
{
    [SerializeField]
    private SpriteFromUrlDownloader _urlLogo;

    public void AddLogo(string url)
    {
        var img = Instantiate(_urlLogo);
        img.URL = url;
        img.transform.SetParent(transform, false);
        img.SetNativeSize(true);
        Utilities.ResetTransform(img.transform);
    }
}
