namespace PowerSnap.Templates
{
    public partial class FileCardTemplate
    {
        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        public object ParentBindingContext
        {
            get => GetValue(ParentBindingContextProperty);
            set => SetValue(ParentBindingContextProperty, value);
        }

        /// <summary>
        /// Bindings on the card follow the property by themselves; nothing else depends on it.
        /// </summary>
        private static void OnParentContextPropertyChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
        {
        }

        private static void OnParentBindingContextPropertyChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
        {
        }
    }
}
