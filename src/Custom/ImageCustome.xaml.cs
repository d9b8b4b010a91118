/*
 * Extends FFImageLoading's cached image with four bindable properties: a string source, integer
 * width and height, and an aspect mode. Each is registered once as a static BindableProperty with
 * a default and two-way binding. The instance wrappers only read and write that store, so bindings
 * and direct assignments share one value.
 */
namespace QuaneTor.Custom {
	public partial class ImageCustome : FFImageLoading.Maui.CachedImage {
		/// <summary>
		/// Defaults to an empty string; two-way mode lets changes on the control flow back to the
		/// bound source.
		/// </summary>
		public static readonly Microsoft.Maui.Controls.BindableProperty SourceImageProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(SourceImage), typeof(string), typeof(ImageCustome), "", Microsoft.Maui.Controls.BindingMode.TwoWay);
		/// <summary>
		/// Width and height both default to 64.
		/// </summary>
		public static readonly Microsoft.Maui.Controls.BindableProperty WidthImageProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(WidthImage), typeof(int), typeof(ImageCustome), 64, Microsoft.Maui.Controls.BindingMode.TwoWay);
		public static readonly Microsoft.Maui.Controls.BindableProperty HeightImageProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(HeightImage), typeof(int), typeof(ImageCustome), 64, Microsoft.Maui.Controls.BindingMode.TwoWay);
		/// <summary>
		/// The AspectFit default scales the image to fit its bounds while keeping its proportions.
		/// </summary>
		public static readonly Microsoft.Maui.Controls.BindableProperty AspectImageProperty = Microsoft.Maui.Controls.BindableProperty.Create(nameof(AspectImage), typeof(Microsoft.Maui.Aspect), typeof(ImageCustome), Microsoft.Maui.Aspect.AspectFit, Microsoft.Maui.Controls.BindingMode.TwoWay);

		public ImageCustome() {
			InitializeComponent();
		}

		public string SourceImage {
			get { return (string)GetValue(SourceImageProperty); }
			set { SetValue(SourceImageProperty, value); }
		}

		public int WidthImage {
			get { return (int)GetValue(WidthImageProperty); }
			set { SetValue(WidthImageProperty, value); }
		}

		public int HeightImage {
			get { return (int)GetValue(HeightImageProperty); }
			set { SetValue(HeightImageProperty, value); }
		}

		public Microsoft.Maui.Aspect AspectImage {
			get { return (Microsoft.Maui.Aspect)GetValue(AspectImageProperty); }
			set { SetValue(AspectImageProperty, value); }
		}
	}
}
