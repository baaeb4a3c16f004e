namespace Renvetor.ELLETEC.Mobile.Core.Animations
{
    /// <summary>
    /// Where a popup's content comes in from or goes out to.
    /// </summary>
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Up,
        Bottom
    }
}
