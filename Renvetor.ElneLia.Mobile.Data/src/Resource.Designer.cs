namespace Renvetor.ElneLia.Mobile.Data {
    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
        public Resource() {
        }
    }
}
