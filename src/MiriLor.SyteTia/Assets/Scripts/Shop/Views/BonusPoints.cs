using UnityEngine;
using UnityEngine.UI;

/// "+N" label of the VIP (bonus) points an item or arena gives.
public class BonusPoints : MonoBehaviour
{
    [SerializeField]
    private Text _value;

    public void SetValue(long value)
    {
        _value.text = "+" + Utilities.FormatMoneyDelimiter(value);
    }
}
