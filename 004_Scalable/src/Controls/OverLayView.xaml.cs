/*
 * Builds a content view that lays a stretched image underneath a stack of child views, both pinned
 * to the parent's full width and height inside a relative layout. Setting BackgroundImage pushes
 * the new source into that image. Setting Content swaps the view inside the inner stack, while
 * base.Content keeps holding the relative layout that the constructor set. The property callbacks
 * rely on the constructor having created the image and the stack.
 */
using Scalable.Converters;
using Xamarin.Forms;

namespace Scalable.Controls
{
	public class OverlayView : ContentView
	{
		public static readonly BindableProperty BackgroundImageProperty =
		BindableProperty.Create(nameof(BackgroundImage),
								typeof(FileImageSource),
								typeof(OverlayView),
								null,
								BindingMode.TwoWay,
								propertyChanged: (bindable, oldValue, newValue) =>
								{
									var control = bindable as OverlayView;
									if (control is null) return;
									OnBackgroundImageChanged(bindable,
															 oldValue as FileImageSource,
									newValue as FileImageSource); });


		[TypeConverter(typeof(StringToImageSourceConverter))]
		public FileImageSource BackgroundImage
		{
			get => (FileImageSource)GetValue(BackgroundImageProperty);
			set => SetValue(BackgroundImageProperty, value);
		}

		/// <summary>
		/// The old value is not needed here, since the image's Source is simply overwritten;
		/// nothing happens while the image does not exist.
		/// </summary>
		static void OnBackgroundImageChanged(BindableObject bindable, FileImageSource oldValue, FileImageSource newValue)
		{
			var layout = bindable as OverlayView;
			if (layout is null) return;
			if (layout.ContentImage != null)
			{
				layout.ContentImage.Source = newValue;
			}
		}

		public static readonly BindableProperty ContentProperty =
		BindableProperty.Create(nameof(Content),
								typeof(View),
								typeof(OverlayView),
								null,
								BindingMode.TwoWay,
								propertyChanged: (bindable, oldValue, newValue) =>
								{
									var layout = bindable as OverlayView;
									if (layout is null) return;
									OnContentChanged(bindable,
															 oldValue as View,
									newValue as View);
								});


		/// <summary>
		/// Hides the inherited Content so that callers' views go into the stack instead of
		/// replacing the relative layout.
		/// </summary>
		public new View Content
		{
			get => (View)GetValue(ContentProperty);
			set => SetValue(ContentProperty, value);
		}

		/// <summary>
		/// The previous view is removed before the new one is added, so views set through this
		/// property don't pile up in the stack.
		/// </summary>
		static void OnContentChanged(BindableObject bindable, View oldValue, View newValue)
		{
			var layout = bindable as OverlayView;
			if (layout is null) return;
			if (oldValue != null)
			{
				layout.ContentView.Children.Remove(oldValue);
			}
			if (newValue != null)
			{
				layout.ContentView.Children.Add(newValue);
			}
		}


		protected RelativeLayout ContentLayout;
		protected Image ContentImage;
		protected StackLayout ContentView;

		public OverlayView()
		{
			this.ContentLayout = new RelativeLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			ContentImage = new Image()
			{
				Aspect = Aspect.Fill
			};
			ContentView = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// The image is added before the stack, so it is drawn underneath it; both start at the
			// origin and follow the parent's size.
			ContentLayout.Children.Add(ContentImage, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((p) => p.Width), Constraint.RelativeToParent((p) => p.Height));
			ContentLayout.Children.Add(ContentView, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((p) => p.Width), Constraint.RelativeToParent((p) => p.Height));

			base.Content = ContentLayout;
		}
	}
}
