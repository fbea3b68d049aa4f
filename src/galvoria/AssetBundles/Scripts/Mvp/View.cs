using UnityEngine;

/// <summary>
/// Manages presentation of a Model.
/// Contains as little logic as possible.
/// Triggers user actions and notifies Controller.
/// Subscribes to model changes.
/// </summary>
public abstract class View<TModel, TController> : ViewBase where TModel : Model where TController : Controller<TModel>
{
    public delegate void OnDestroyEventHandler();

    public OnDestroyEventHandler onDestroy;

    /// <summary>
    /// Before Start the value is only stored. Start hands it to the controller and binds. The
    /// existing binding is dropped whenever the controller holds a model.
    /// </summary>
    public TModel Model
    {
        get
        {
            return _model;
        }

        set
        {
            if (_model != value)
            {
                if (this.Controller.Model != null)
                {
                    Unbind();
                    _model = null;
                    this.Controller.Model = null;
                }
                _model = value;
                if (_afterStart)
                {
                    this.Controller.Model = value;
                    if (_model != null)
                        Bind();
                }
            }
        }
    }

    /// <summary>
    /// Created lazily with Activator, so TController needs a public parameterless constructor.
    /// </summary>
    protected TController Controller
    {
        get
        {
            if (_controller == null)
            {
                _controller = (TController)System.Activator.CreateInstance(typeof(TController));
            }
            return _controller;
        }
    }

    protected virtual void Bind()
    {
    }

    protected virtual void Unbind()
    {
    }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Overrides must call base, or the model is never passed to the controller or bound.
    /// </summary>
    protected virtual void Start()
    {
        _afterStart = true;
        if (this.Controller.Model != _model)
        {
            this.Controller.Model = _model;
            if (_model != null)
                Bind();
        }
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// onDestroy runs at most once and is cleared afterwards. Unbind runs only while a model is
    /// set.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (onDestroy != null)
        {
            onDestroy();
            this.onDestroy = null;
        }

        if (this.Model != null)
        {
            if (_controller != null)
                _controller.Model = null;
            Unbind();
        }
    }

    // A reference to the model to be handled by the Controller through the View and provides information to the user
    private TModel _model;

    // A reference to the controller which dispatches actions to the Model
    private TController _controller;

    // True after the 'Start' event has occurred
    private bool _afterStart;
}
