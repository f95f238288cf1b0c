/*
 * Gives the canvas size in UI units. The canvas is laid out 750 units wide and scaled to the
 * screen's width, so its height follows the screen's shape.
 */
using UnityEngine;

public static class AdjustScreenControl
{
    private const float _designWidth = 750;

    public static float TrueWidth => _designWidth;
    public static float TrueHeight => _designWidth * Screen.height / Screen.width;
}
