using System;
using UnityEngine;

/// <summary>
/// 影视扫描场景（VideoScanner）的界面：影视详情页在切换场景前写入当前影片和返回方法
/// </summary>
public class MainBunttonManager : MonoBehaviour
{
    public static string MovieName;
    public static string resourceId;
    public static Action RetrenAction;
}
