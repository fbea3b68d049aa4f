/// <summary>
/// Translates user actions to model property changes.
/// Provides model to users.
/// Subscribes to model changes to dispatch user notifications.
/// </summary>
public abstract class Controller<TModel> where TModel : Model
{
    protected TModel _model;

    public TModel Model
    {
        get
        {
            return _model;
        }

        // Assigning the same instance does nothing. The old model is unbound before replacement,
        // and a null model is only unbound.
        set
        {
            if (_model != value)
            {
                if (_model != null)
                    Unbind();
                _model = value;
                if (_model != null)
                    Bind();
            }
        }
    }

    protected virtual void Bind()
    {
    }

    protected virtual void Unbind()
    {
    }
}
