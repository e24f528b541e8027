/*
 * SdkMgr forwards Init, Login, Logout, Pay and GameCenter to an SdkBase chosen in Awake.
 * DefaultSdk, the only subclass shown, inherits the empty virtual methods, so each call currently
 * does nothing. Callers reach the manager through the static Instance, which Awake sets.
 */
using UnityEngine;

public class SdkBase
{
    public virtual void Init()
    {

    }

    public virtual void Login()
    {

    }

    public virtual void Logout()
    {

    }

    public virtual void Pay(string productId)
    {

    }

    public virtual void GameCenter(string action)
    {

    }
}

public class DefaultSdk : SdkBase { }

public class SdkMgr : MonoBehaviour
{
    public static SdkMgr Instance;

    private SdkBase mSdkInterface;

    private void Awake()
    {
        Instance = this;
        // Awake must run before any forwarding method, or mSdkInterface is still null.
        mSdkInterface = new DefaultSdk();
    }

    public void Init()
    {
        mSdkInterface.Init();
    }

    public void Login()
    {
        mSdkInterface.Login();
    }

    public void Logout()
    {
        mSdkInterface.Logout();
    }

    public void Pay(string productId)
    {
        mSdkInterface.Pay(productId);
    }

    public void GameCenter(string action)
    {
        mSdkInterface.GameCenter(action);
    }

    public void ReceiveSdkNotification(string message)
    {
        Debug.Log("Unity  ReceiveNotifFromSdk " + message);
    }

}
