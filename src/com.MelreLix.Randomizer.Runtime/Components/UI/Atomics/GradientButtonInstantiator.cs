/*
 * Stands in for a gradient button inside a UI hierarchy: on Start it deletes its own children,
 * instantiates a shared button prefab loaded from Resources under itself, wires the button's click
 * events to its own UnityEvents and hands over the stored instance data. Each public setter first
 * records the value in that serialized data, so values set before Start are applied in one pass by
 * SetInstanceData. Values set after the button exists are also pushed straight to the live button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEngine.RectTransform;


public class GradientButtonInstantiator : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Shared by every instance and loaded at most once, the first time any instance builds its
    /// button.
    /// </summary>
    static GradientButton _buttonPrefab;

    public UnityEvent OnClick;
    public UnityEvent OnImmediateClick;

    [SerializeField]
    GradientButton.GradientButtonInstanceData _instanceData;

    bool _initialized = false;
    GradientButton _button;

    #endregion

    #region Properties

    /// <summary>
    /// Reads come from the live button only, so this returns null before Start even when an icon
    /// has been stored.
    /// </summary>
    public Sprite Icon
    {
        get
        {
            if (_button != null)
                return _button.Icon;
            return null;
        }
        set
        {
            _instanceData.Icon = value;
            if (_button != null)
            {
                Initialize();

                _button.Icon = value;
            }
        }
    }

    public Image IconImage
    {
        get
        {
            if (_button != null)
                return _button.IconImage;
            return null;
        }
    }

    #endregion

    #region Methods

    public void SetColor(GradientButton.GradientButtonColor value)
    {
        _instanceData.Color = value;
        if (_button != null)
        {
            Initialize();

            _button.SetButtonColor(value);
        }
    }

    public void SetLeftPanelIDS(string value)
    {
        _instanceData.LeftIDS = value;
        if (_button != null)
        {
            Initialize();

            _button.SetLeftPanelIDS(value);
        }
    }

    public void SetRightPanelIDS(string value)
    {
        _instanceData.RightIDS = value;
        if (_button != null)
        {
            Initialize();

            _button.SetRightPanelIDS(value);
        }
    }

    public void SetLeftPanelIDSParameters(List<string> value)
    {
        _instanceData.LeftIDSParameters = value;
        if (_button != null)
        {
            Initialize();

            _button.SetLeftPanelIDSParameters(value);
        }
    }

    public void SetRightPanelIDSParameters(List<string> value)
    {
        _instanceData.RightIDSParameters = value;
        if (_button != null)
        {
            Initialize();

            _button.SetRightPanelIDSParameters(value);
        }
    }

    public void SetLeftPanelIdsUpperCase(bool value)
    {
        _instanceData.LeftIdsUpperCase = value;
        if (_button != null)
        {
            Initialize();

            _button.SetLeftPanelIdsUpperCase(value);
        }
    }

    public void SetRightPanelIdsUpperCase(bool value)
    {
        _instanceData.RightIdsUpperCase = value;
        if (_button != null)
        {
            Initialize();

            _button.SetRightPanelIdsUpperCase(value);
        }
    }

    public void SetDisabledIcon(Sprite value)
    {
        _instanceData.DisabledIcon = value;
        if (_button != null)
        {
            Initialize();

            _button.SetDisabledIcon(value);
        }
    }

    public void SetInteractable(bool value)
    {
        _instanceData.Interactable = value;
        if (_button != null)
        {
            Initialize();

            _button.Interactable = value;
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Resetting the flag lets Initialize run again, replacing the current button with a fresh
    /// instance.
    /// </summary>
    [EditorButton]
    void BuildTestButton()
    {
        _initialized = false;
        Initialize();
    }

    void Initialize()
    {
        // Guards against building twice, since both Start and the setters can reach this point.
        if (_initialized)
            return;
        _initialized = true;

        var thisTransform = transform;

        // Children are gathered into a list first so the destroy loop does not walk the transform
        // while removing from it.
        if (thisTransform.childCount > 0)
        {
            // Destroy all children
            var children = new List<Transform>(thisTransform.childCount);
            for (var i = 0; i < thisTransform.childCount; i++)
            {
                children.Add(thisTransform.GetChild(i));
            }
            foreach (var child in children)
            {
                Destroy(child.gameObject);
            }
        }

        // Create a new button
        InitializePrefabReference();

        var buttonGameObject = Instantiate(_buttonPrefab.gameObject);
        _button = buttonGameObject.GetComponent<GradientButton>();

        var rectTransform = buttonGameObject.GetComponent<RectTransform>();
        rectTransform.SetParent(transform);
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        rectTransform.ResetTransform();

        // Invoke is bound to these UnityEvent objects, so listeners added to them later still
        // fire. Replacing either event object after this point leaves the button calling the old
        // one.
        if (OnClick != null)
            _button.OnClick.AddListener(OnClick.Invoke);

        if (OnImmediateClick != null)
            _button.OnImmediateClick.AddListener(OnImmediateClick.Invoke);

        // Applies every value the setters recorded before the button existed.
        _button.SetInstanceData(_instanceData);
    }

    void Start()
    {
        Initialize();
    }

    void OnDestroy()
    {
        if (_button != null)
        {
            // Clears the forwarding hooks added in Initialize, along with any other listeners on
            // the button.
            _button.OnClick.RemoveAllListeners();
            _button.OnImmediateClick.RemoveAllListeners();
        }
    }

    #endregion

    #region Static

    static void InitializePrefabReference()
    {
        // The prefab must sit in a Resources folder under the type's own name.
        if (_buttonPrefab == null)
            _buttonPrefab = Resources.Load<GradientButton>(nameof(GradientButton));
    }

    #endregion
}
