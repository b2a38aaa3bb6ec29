/*
 * Enums for animation kinds (margin, X or Y translation) and margin sides.
 */
namespace QuaneTo.Droid
{
    public enum AnimationHelperType
    {
        MarginValue,
        TranslateY,
        TranslateX
    }
    public enum AnimationMargin
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
