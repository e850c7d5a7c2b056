/*
 * Converts margins authored for a 640x960 layout into device pixels. The layout is scaled by the
 * smaller axis ratio, and half the leftover space on the other axis is added to both sides of that
 * axis as letterboxing.
 */
using UnityEngine;

/// <summary>
/// WebView のマージンを計算するユーティリティです。
/// </summary>
public static class WebViewMargin
{
    public static RectOffset Calculate(int left, int top, int right, int bottom)
    {
        var standardWidth = 640;	// 想定しているWebViewの画面サイズ	
        var standardHeight = 960;	// 想定しているWebViewの画面サイズ
        var deviceWidth = (float)Screen.width;
        var deviceHeight = (float)Screen.height;

        var widthScale = deviceWidth / standardWidth;
        var heightScale = deviceHeight / standardHeight;

        var scale = 1f;
        var addition = Vector2.zero;

        // Example on 1080x1920: the width scale is 1.6875 and the height scale is 2.0. The scale
        // becomes 1.6875, the scaled height is 1620 and addition.y is 150, so a top margin of 20
        // becomes 183.
        if (widthScale < heightScale)
        {
            scale = widthScale;
            var scaledHeight = standardHeight * scale;
            addition.y = System.Math.Abs(deviceHeight - scaledHeight) / 2;
        }
        else if (heightScale < widthScale)
        {
            scale = heightScale;
            var scaledWidth = standardWidth * scale;
            addition.x = System.Math.Abs(deviceWidth - scaledWidth) / 2;
        }

        // The int casts truncate the fractional pixels.
        return new RectOffset(
            (int)(addition.x + left * scale),
            (int)(addition.x + right * scale),
            (int)(addition.y + top * scale),
            (int)(addition.y + bottom * scale));
    }
}
