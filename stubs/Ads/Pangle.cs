// Stand-in for the CSJ (Pangle) SDK's start-up class: InitializeSDK answers success.
public class Pangle : PangleBase
{
    public static new void InitializeSDK(PangleInitializeCallBack callback)
    {
        callback(true, "stand-in SDK " + PangleSdkVersion + " ready");
    }
}
