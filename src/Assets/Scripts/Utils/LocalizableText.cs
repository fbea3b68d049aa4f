/*
 * Unity component that fills the Text on its own GameObject with a localized string. It registers
 * with LocalizationManager in Start so that language changes call Translate again, and it
 * unregisters in OnDestroy. The key may carry a literal prefix or suffix in braces that is kept
 * out of the lookup, and parameters are localized themselves before being substituted with
 * string.Format. The setters re-translate only when the value actually changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VCLocalization;

public class LocalizableText : MonoBehaviour
{
    [SerializeField]
    private string _ids;

    [SerializeField]
    private bool _upperCase;

    [SerializeField]
    private List<string> _parameters;

    private Text _text;

    public bool UpperCase
    {
        get { return _upperCase; }
        set
        {
            if (_upperCase != value)
            {
                _upperCase = value;
                Translate();
            }
        }
    }

    public string IDS
    {
        get { return _ids; }
        set
        {
            // Non-null keys are trimmed; null or empty clears the key and the text.
            if (_ids != value && value != null)
            {
                _ids = value.Trim();
                Translate();
            }
            else if (string.IsNullOrEmpty(value))
            {
                _ids = string.Empty;
                Translate();
            }
        }
    }

    public void Start()
    {
        LocalizationManager.AddLocalizableTextComponent(this);
        Translate();
    }

    public void OnDestroy()
    {
        LocalizationManager.RemoveLocalizableTextComponent(this);
    }

    public string GetParameter(int index)
    {
        // A missing list or an index past the end gives null.
        if (_parameters != null && index < _parameters.Count)
        {
            return _parameters[index];
        }

        return null;
    }

    public void SetParameter(int index, string value)
    {
        // Only replaces existing slots and never grows the list.
        if (_parameters != null && index < _parameters.Count && _parameters[index] != value)
        {
            _parameters[index] = value;
            Translate();
        }
    }

    public void SetParameters(List<string> parameters)
    {
        // The list is stored by reference, so later edits by the caller show up on the next
        // Translate.
        _parameters = parameters;
        Translate();
    }

    public void Translate()
    {
        // The Text is looked up on every call; without one nothing happens.
        _text = GetComponent<Text>();
        if (_text != null)
        {
            if (string.IsNullOrEmpty(_ids))
            {
                _text.text = string.Empty;
            }

            // GetPrefix and GetSufix strip the brace markers out of _ids, so the full key is saved
            // here and restored below, letting later calls find the markers again.
            var ids = _ids;
            // Example: "{+}BONUS{%}" yields prefix "+", then the remaining "BONUS{%}" yields
            // suffix "%", and "BONUS" is looked up.
            var prefix = GetPrefix();
            var sufix = GetSufix();
            var translatedString = LocalizationManager.GetText(_ids); 
           
            if (_parameters != null && _parameters.Count != 0)
            {
                var newParameters = new List<string>();
                foreach (var parameter in _parameters)
                {
                    // Each parameter goes through the lookup too; one that is not a key comes back
                    // unchanged.
                    newParameters.Add(LocalizationManager.GetText(parameter));
                }
                _text.text = string.Format(translatedString, newParameters.ToArray());
            }
            else
            {
                _text.text = translatedString;
            }

            if (_upperCase)
            {
                _text.text = _text.text.ToUpper();
            }

            _ids = ids;

            if (!string.IsNullOrEmpty(prefix))
            {
                _text.text = prefix + _text.text;
            }

            if (!string.IsNullOrEmpty(sufix))
            {
                _text.text = _text.text + sufix;
            }

            // The second pass upper-cases the prefix and suffix that were added after the first
            // one.
            if (_upperCase)
            {
                _text.text = _text.text.ToUpper();
            }
        }
    }

    private string GetPrefix()
    {
        var prefix = string.Empty;
        var startIndex = _ids.IndexOf("{", System.StringComparison.OrdinalIgnoreCase);
        var endIndex = _ids.IndexOf("}", System.StringComparison.OrdinalIgnoreCase);

        // A prefix needs "{" as the very first character; the text between the braces is kept and
        // the braces are removed from the key.
        if (startIndex == 0 && endIndex > 0)
        {
            prefix = _ids.Substring(startIndex + 1, endIndex - startIndex - 1);
            _ids = _ids.Remove(startIndex, endIndex - startIndex + 1);
        }

        return prefix;
    }

    private string GetSufix()
    {
        var sufix = string.Empty;
        var startIndex = _ids.IndexOf("{", System.StringComparison.OrdinalIgnoreCase);
        var endIndex = _ids.IndexOf("}", System.StringComparison.OrdinalIgnoreCase);
        // A suffix needs "{" after the start and "}" as the final character.
        if (startIndex > 0 && endIndex == _ids.Length - 1)
        {
            sufix = _ids.Substring(startIndex + 1, endIndex - startIndex - 1);
            _ids = _ids.Remove(startIndex, endIndex - startIndex + 1);
        }

        return sufix;
    }
}
