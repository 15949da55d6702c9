/*
 * Holds the delegate types the SDK uses to start up and to report whether it succeeded, plus a
 * version constant.
 */
using System.Collections.Concurrent;
using UnityEngine;

public abstract class PangleBase
{
    public delegate void InitializeSDK(PangleInitializeCallBack callback);

    public delegate void PangleInitializeCallBack(bool success, string message);

    public const string PangleSdkVersion = "3.5.0.0";
}
