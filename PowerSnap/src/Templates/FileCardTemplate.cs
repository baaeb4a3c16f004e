/*
 * Declares two bindable object properties on a MAUI content view so that a parent can pass context
 * in through data binding; each property sends its changes to its own property-changed callback.
 */
namespace PowerSnap.Templates
{
    public partial class FileCardTemplate : Microsoft.Maui.Controls.ContentView
    {
        /// <summary>
        /// Defaults to null and binds one way, so values flow only from the source into the view;
        /// OnParentContextPropertyChanged runs when the value changes.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty ParentContextProperty = Microsoft.Maui.Controls.BindableProperty.Create("ParentContext", typeof(System.Object), typeof(FileCardTemplate), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null, null);
        /// <summary>
        /// Follows the same pattern but calls OnParentBindingContextPropertyChanged on change.
        /// </summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty ParentBindingContextProperty = Microsoft.Maui.Controls.BindableProperty.Create("ParentBindingContext", typeof(System.Object), typeof(FileCardTemplate), null, Microsoft.Maui.Controls.BindingMode.OneWay, null, OnParentBindingContextPropertyChanged, null, null, null);
    }
}
