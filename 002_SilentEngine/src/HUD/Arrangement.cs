/*
 * Lists four arrangement choices: horizontal, vertical and two diagonal variants.
 */
namespace SilentEngine.HUD
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
        DiagonalLeftTop,
        DiagonalRightTop
    }
}
