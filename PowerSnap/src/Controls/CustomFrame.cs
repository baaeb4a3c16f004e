using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace PowerSnap.Controls;

/// <summary>
/// Frame with a bindable corner radius.
/// </summary>
public class CustomFrame : Frame
{
	/// <summary>
	/// Initializes a new instance of the <see cref="CustomFrame"/> class.
	/// </summary>
	public CustomFrame()
	{
		base.CornerRadius = 0;
	}

	/// <summary>
	/// BindableProperty for the corner radius.
	/// </summary>
	public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(CustomFrame), null);

	/// <summary>
	/// Gets or sets the corner radius.
	/// </summary>
	public new CornerRadius CornerRadius
	{
		get
		{
			return (CornerRadius)this.GetValue(CornerRadiusProperty);
		}

		set
		{
			if (this.CornerRadius == value)
			{
				return;
			}

			base.SetValue(CornerRadiusProperty, value);
			this.OnPropertyChanged();
		}
	}
}
