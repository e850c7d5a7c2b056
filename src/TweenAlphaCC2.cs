using UnityEngine;

/// <summary>
/// 子のウィジェットもまとめてフェードさせる TweenAlpha。
/// </summary>
public class TweenAlphaCC2 : TweenAlpha
{
}
