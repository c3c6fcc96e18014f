/*
 * Full-screen product image viewer. It passes swipe gestures from a PinchToZoomContainer to its
 * view model and reacts to messages from the view model by resetting the zoom or animating the
 * image in. Each subscription is keyed on this page instance, the message name and the sender
 * type. When the page is resized it records the orientation, re-adds the zoom container on iOS if
 * the orientation flipped, sets the top padding and resets the zoom. IsLoaded becomes true two
 * seconds after the page appears.
 */
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PELROBEX.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ProductDetailImagePage : BaseContentPage
    {
        /// <summary>
        /// Set to the image's X position by both swipe handlers, just before the view model's swipe
        /// method runs.
        /// </summary>
        public double imgX = 0;
        /// <summary>
        /// Orientation from the previous OnSizeAllocated call. Width greater than height counts as
        /// landscape, so a square size counts as portrait.
        /// </summary>
        public bool IsPortrait { get; set; }
        public bool OnRotated { get; set; }
        public bool OnRedraw { get; set; }
        /// <summary>
        /// Set from a thread-pool task two seconds after OnAppearing; nothing in this page reads
        /// it.
        /// </summary>
        public bool IsLoaded { get; set; }
        public ProductDetailImagePage ()
		{
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
			InitializeComponent ();
            MessagingCenter.Unsubscribe<PinchToZoomContainer>(this, "RightSwipe");
            MessagingCenter.Subscribe<PinchToZoomContainer>(this, "RightSwipe", (sender) =>
            {
                // The X position is captured before RightSwipe runs. The `as` cast assumes the
                // binding context is a ProductDetailImagePageViewModel.
                imgX = img.X;
                (this.BindingContext as ProductDetailImagePageViewModel).RightSwipe();
            });
            MessagingCenter.Unsubscribe<PinchToZoomContainer>(this, "LeftSwipe");
            MessagingCenter.Subscribe<PinchToZoomContainer>(this, "LeftSwipe", (sender) =>
            {
                imgX = img.X;
                (this.BindingContext as ProductDetailImagePageViewModel).LeftSwipe();
            });

            MessagingCenter.Unsubscribe<ProductDetailImagePageViewModel>(this, "RightAnimation");
            MessagingCenter.Subscribe<ProductDetailImagePageViewModel>(this, "RightAnimation", (sender) =>
            {
                // Both slide animations clear the container's zoom through Reset, so the next
                // image is not shown at the old zoom.
                Pinch.Reset();
            });
            MessagingCenter.Unsubscribe<ProductDetailImagePageViewModel>(this, "LeftAnimation");
            MessagingCenter.Subscribe<ProductDetailImagePageViewModel>(this, "LeftAnimation", (sender) =>
            {
                Pinch.Reset();
            });
            MessagingCenter.Unsubscribe<ProductDetailImagePageViewModel>(this, "AnimationSelect");
            MessagingCenter.Subscribe<ProductDetailImagePageViewModel>(this, "AnimationSelect", (sender) =>
            {
                Pinch.Reset();
                // Pop-in effect on the UI thread: the scale goes to 0, then after 100 ms it
                // animates linearly to 1 over 200 ms. The final assignment leaves the scale at 1
                // even if the animation stops early.
                Device.BeginInvokeOnMainThread(async () =>
                 {
                     img.Scale = 0;
                     await System.Threading.Tasks.Task.Delay(100);
                     await img.ScaleTo(1, 200, Easing.Linear);
                     img.Scale = 1;
                 });
            });
            MessagingCenter.Unsubscribe<ProductDetailImagePageViewModel>(this, "SizeReset");
            MessagingCenter.Subscribe<ProductDetailImagePageViewModel>(this, "SizeReset", (sender) =>
            {
                Pinch.Reset();
            });
           
            
        }
        protected override void OnSizeAllocated(double _width, double _height)
        {
            // iOS only. When the stored orientation disagrees with the new size, for example
            // IsPortrait true and a size of 800x400, the zoom container is removed and added back
            // to carouselStack on the UI thread. This makes it go through layout again.
            if (!OnRotated)
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    if (IsPortrait && _width > _height || !IsPortrait && _width < _height)
                    {
                        OnRotated = true;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            carouselStack.Children.Remove(Pinch);
                            carouselStack.Children.Add(Pinch);
                            GC.Collect();
                        });
                        OnRotated = false;
                    }
                }
            }
            // The orientation is updated only after the check above, so that check compares
            // against the previous allocation.
            if (_width > _height)
            {
                IsPortrait = false;
            }
            else
            {
                IsPortrait = true;
            }
            // iOS phones in landscape get no padding. Otherwise there is 20 units of top padding
            // whenever the version service exists and reports IsOver7iOS.
            if (Device.OS == TargetPlatform.iOS&&Device.Idiom == TargetIdiom.Phone && _width>_height)
            {
                this.Padding = new Thickness (0, 0, 0, 0);
            }
            else
            {
                var iOSVersion = DependencyService.Get <SS.Xamarin.Services.IVersionService>();
                if (iOSVersion != null && iOSVersion.IsOver7iOS)
                {
                    this.Padding = new Thickness (0, 20, 0, 0);
                }
            }
            // The zoom is reset on every size allocation, so rotating or resizing drops any pinch
            // zoom.
            Pinch.Reset();
            base.OnSizeAllocated(_width,_height);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();           
            System.Threading.Tasks.Task.Run(async () =>
            {
                await System.Threading.Tasks.Task.Delay(2000);
                IsLoaded = true;
            });
        }
    }
}
