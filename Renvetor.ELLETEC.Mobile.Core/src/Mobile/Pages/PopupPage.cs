using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ELLETEC.Mobile.Core.Services;

namespace Renvetor.ELLETEC.Mobile.Core.Pages
{
    /// <summary>
    /// A page shown over the current page by <see cref="MopupService"/>, with a see-through background.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty BackgroundInputTransparentProperty =
            BindableProperty.Create(nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);

        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty IsAnimationEnabledProperty =
            BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(MoveAnimation), typeof(PopupPage), null);

        public event EventHandler BackgroundClicked;

        public PopupPage()
        {
            BackgroundColor = Color.FromArgb("#80000000");
            Animation = new MoveAnimation();
        }

        /// <summary>
        /// Whether a tap on the background outside the content closes the popup.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>
        /// Whether taps on the background go through to the page underneath.
        /// </summary>
        public bool BackgroundInputTransparent
        {
            get => (bool)GetValue(BackgroundInputTransparentProperty);
            set => SetValue(BackgroundInputTransparentProperty, value);
        }

        /// <summary>
        /// Whether the content keeps clear of the system bars.
        /// </summary>
        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        /// <summary>
        /// Whether the popup moves in and out with its <see cref="Animation"/>.
        /// </summary>
        public bool IsAnimationEnabled
        {
            get => (bool)GetValue(IsAnimationEnabledProperty);
            set => SetValue(IsAnimationEnabledProperty, value);
        }

        public MoveAnimation Animation
        {
            get => (MoveAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        /// <summary>
        /// Called by the platform when the background outside the content is tapped: raises
        /// <see cref="BackgroundClicked"/> and closes the popup when <see cref="CloseWhenBackgroundIsClicked"/> is set.
        /// </summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked() && MopupService.Instance.PopupStack.Contains(this))
            {
                await MopupService.Instance.RemovePageAsync(this, true);
            }
        }

        /// <summary>
        /// Returns whether a background tap closes the popup.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }

        /// <summary>
        /// The phone's back leaves a popup shown: it is closed by its own buttons, which also end what opened it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        internal Task AppearingAnimation()
        {
            return IsAnimationEnabled ? Animation?.Appearing(Content, this) ?? Task.CompletedTask : Task.CompletedTask;
        }

        internal Task DisappearingAnimation()
        {
            return IsAnimationEnabled ? Animation?.Disappearing(Content, this) ?? Task.CompletedTask : Task.CompletedTask;
        }
    }
}
