/*
 * Shows a bonus amount as a plus sign followed by the number formatted with delimiters.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusPoints : MonoBehaviour
{
    [SerializeField]
    private Text _value;

    public void SetValue(long value)
    {
        _value.text = "+" + Utilities.FormatMoneyDelimiter(value);
    }
}
