/*
 * A MAUI ContentView whose constructor builds its layout from XAML markup.
 */
namespace PowerSnap.Templates {
    public partial class MessageView : global::Microsoft.Maui.Controls.ContentView {
        
        public MessageView() {
            InitializeComponent();
        }
    }
}
