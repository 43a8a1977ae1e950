/*
 * Declares a parameterless callback type that returns nothing.
 */
namespace SilentEngine.Game_2D.Character
{
    public delegate void ReachedGround();
}
