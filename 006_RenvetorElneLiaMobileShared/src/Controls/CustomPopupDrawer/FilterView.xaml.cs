using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using Renvetor.ElneLia.Mobile.Shared.Helpers;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterView : Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage
    {
        public FilterView()
        {
            InitializeComponent();
            BackgroundInputTransparent = false;
            CloseWhenBackgroundIsClicked = false;
            HasSystemPadding = true;
            BindingContext = Locator.DashBoardPage;
            Animation = new MoveAnimation() { PositionIn = Renvetor.ElneLia.Mobile.Core.Enums.MoveAnimationOptions.Right, PositionOut = Renvetor.ElneLia.Mobile.Core.Enums.MoveAnimationOptions.Right };
        }
    }
