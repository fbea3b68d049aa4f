/*
 * Replaces each serialized view reference with a new instance, registers the instances with a
 * ScrollSnap and starts on the loading view. Because the fields are overwritten, a second call
 * would clone the instances rather than the originals.
 */
using UnityEngine;

public class MobileAuthenticationViewsConfigurator : MonoBehaviour
{
    public SwipeableView LoadingView;
    public SwipeableView ConnectionError;
    public SwipeableView ChooseLoginMethodView;
    public SwipeableView LoginView;
    public SwipeableView RegisterView;
    public SwipeableView CustomizeProfileView;
    public SwipeableView RemindPasswordView;

    public void InitializeLoginScrollSnap(ScrollSnap snap)
    {
        LoadingView = Instantiate(LoadingView);
        ConnectionError = Instantiate(ConnectionError);
        ChooseLoginMethodView = Instantiate(ChooseLoginMethodView);
        LoginView = Instantiate(LoginView);
        RegisterView = Instantiate(RegisterView);
        CustomizeProfileView = Instantiate(CustomizeProfileView);
        RemindPasswordView = Instantiate(RemindPasswordView);

        snap.AddView(LoadingView);
        snap.AddView(ConnectionError);
        snap.AddView(ChooseLoginMethodView);
        // The register, login and remind-password views are added with ChooseLoginMethodView as a
        // second argument; the others are added without one.
        snap.AddView(RegisterView, ChooseLoginMethodView);
        snap.AddView(LoginView, ChooseLoginMethodView);
        snap.AddView(RemindPasswordView, ChooseLoginMethodView);
        snap.AddView(CustomizeProfileView);
        snap.Initialize();
        snap.GoToViewImmediately(LoadingView);
    }
}
