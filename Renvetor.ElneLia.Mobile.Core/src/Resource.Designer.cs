#pragma warning disable 1591

namespace Renvetor.ElneLia.Mobile.Core {
	
	
	public class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
		
		public Resource() {
		}
	}
}
