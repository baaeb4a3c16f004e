/*
 * Code-behind for a Grid-based view whose layout is declared in XAML compiled ahead of time.
 */
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ElneLia.Mobile.Shared.Converters;

namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SentByUserViewCell : Grid
    {
        public SentByUserViewCell()
        {
            // Builds the children declared in the paired XAML; without this call the grid stays
            // empty.
            InitializeComponent();
        }
    }
}
