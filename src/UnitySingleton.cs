/*
 * Each Awake overwrites Instance, so with several components the last one awakened wins.
 */
using UnityEngine;

/// <summary>
/// 单例基类：Awake时记录组件为Instance，子类重写Awake时先调base.Awake()
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : Component
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
