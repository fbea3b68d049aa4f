/*
 * Spins three images on every physics step: the chip and the loader turn one way and the
 * reflection the opposite way, each at 180 degrees a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionLoaderView : BaseWindowView<Model, EmptyController<Model>>
{
    [SerializeField]
    private Image _gamechip;
    
    [SerializeField]
    private Image _gamechipReflection;
    
    [SerializeField]
    private Image _loader;
    
    private void FixedUpdate()
    {
        _gamechip.transform.Rotate(0.0f, 0.0f, 360.0f * Time.fixedDeltaTime / 2.0f);
        _gamechipReflection.transform.Rotate(0.0f, 0.0f, -360.0f * Time.fixedDeltaTime / 2.0f);
        _loader.transform.Rotate(0.0f, 0.0f, 360.0f * Time.fixedDeltaTime / 2.0f);
    }
}
