namespace Renvetor.ELLETEC.Mobile.Core.Animations
{
    /// <summary>
    /// Moves a popup's content in from one side when it appears and out to a side when it disappears.
    /// </summary>
    public class MoveAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Bottom;

        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Bottom;

        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        public Task Appearing(View content, Page page)
        {
            if (!CanAnimate(content, page))
            {
                return Task.CompletedTask;
            }
            var (x, y) = GetOffset(PositionIn, page);
            content.TranslationX = x;
            content.TranslationY = y;
            return content.TranslateTo(0, 0, DurationIn, Easing.CubicOut);
        }

        public Task Disappearing(View content, Page page)
        {
            if (!CanAnimate(content, page))
            {
                return Task.CompletedTask;
            }
            var (x, y) = GetOffset(PositionOut, page);
            return content.TranslateTo(x, y, DurationOut, Easing.CubicIn);
        }

        // Without a platform view nothing is drawn and MAUI has no animation ticker for the content.
        private static bool CanAnimate(View content, Page page)
        {
            return content?.Handler != null && page.Width > 0 && page.Height > 0;
        }

        private static (double x, double y) GetOffset(MoveAnimationOptions position, Page page)
        {
            switch (position)
            {
                case MoveAnimationOptions.Left:
                    return (-page.Width, 0);
                case MoveAnimationOptions.Right:
                    return (page.Width, 0);
                case MoveAnimationOptions.Up:
                    return (0, -page.Height);
                case MoveAnimationOptions.Bottom:
                    return (0, page.Height);
                default:
                    return (0, 0);
            }
        }
    }
}
