/*
 * Code-behind for the product detail page. The price entry shows raw digits while focused and
 * thousands separators while unfocused, and each text change runs the view model's
 * PriceUnFocusCommand. The page broadcasts when its binding context changes. When the orientation
 * flips, it re-adds several layout children, but only once IsLoaded is set, three seconds after
 * the page appears, and only while this page is on top of the detail navigation stack. A "popped"
 * message runs the size logic again when the image page is current.
 */
using PELROBEX.DTOs;
using PELROBEX.ViewModels;
using SS.Xamarin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace PELROBEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : BaseContentPage
    {
        public bool IsLoaded { get; set; }
        public bool IsPortrait { get; set; }
        public bool OnRotated { get; set; }
        public bool IsFocused { get; set; }

        public ProductDetailPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            InitializeComponent();
            this.BindingContextChanged += (sender, e) =>
            {
                // Sends with this page as the sender whenever the binding context changes.
                MessagingCenter.Send<Page>(this, "BindingContextChanged.ProductDetailPageViewModel");
            };
            // The focus handlers detach this handler while they rewrite the text and attach it
            // again afterwards. Without that, reformatting would also run the command.
            TxtPrice.TextChanged += TextChanged;
            if (Device.OS == TargetPlatform.iOS)
            {
                detailProduct.Padding = new Thickness(0, -3, 0, 0);
                proxyBidTimeOut.Padding = new Thickness(0, -5, 0, 0);
            }
            if (Device.OS == TargetPlatform.Android)
            {
                // On Android below Lollipop, detailProduct gets a 0.4 top padding.
                if (!DependencyService.Get<SS.Xamarin.Services.IVersionService>().IsLolipop)
                {
                    detailProduct.Padding = new Thickness(0, 0.4, 0, 0);
                }
            }
            TxtPrice.Focused += (sender, e) =>
            {
                TxtPrice.TextChanged -= TextChanged;
                // Strips the commas on focus, so "1,234,567" becomes "1234567". The `?.` keeps
                // null text null.
                TxtPrice.Text = TxtPrice.Text?.Replace(",", "");
                TxtPrice.TextChanged += TextChanged;
            };
            TxtPrice.Unfocused += (sender, e) =>
            {
                TxtPrice.TextChanged -= TextChanged;
                // On unfocus the text goes through TypeConverter.ToNumberString with the "#,0"
                // pattern. In .NET that pattern groups thousands and shows no decimals, so 1234567
                // would read "1,234,567".
                TxtPrice.Text = TypeConverter.ToNumberString(TxtPrice.Text, "{0:#,0}");
                TxtPrice.TextChanged += TextChanged;
       
            };

            MessagingCenter.Unsubscribe<NavBarDTO>(this, "popped");
            // If the detail stack's current page is ProductDetailImagePage, the size logic runs
            // again with this page's Width and Height. Since the current page is not
            // ProductDetailPage, the rotation block is skipped and only the orientation and
            // padding are updated.
            MessagingCenter.Subscribe<NavBarDTO>(this, "popped", async (sender) =>
            {
                var mainPage = Application.Current.MainPage as MainPage;
                if (mainPage != null)
                {
                    var detail = mainPage.Detail as NavigationPage;
                    if (detail != null && detail.CurrentPage is ProductDetailImagePage)
                    {                                           
                        OnSizeAllocated(this.Width, this.Height);
                    }
                }
            });

        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            MessagingCenter.Send<Page>(this, "BindingContextChanged.ProductDetailPageViewModel");
        }

        /// <summary>
        /// Runs PriceUnFocusCommand with false on every text change while the handler is attached.
        /// It assumes the binding context is a ProductDetailPageViewModel.
        /// </summary>
        public void TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as ProductDetailPageViewModel).PriceUnFocusCommand.Execute(false);
        }

        /// <summary>
        /// Same comma stripping as the Focused lambda in the constructor.
        /// </summary>
        void OnPriceFocused(object sender, FocusEventArgs e)
        {
            TxtPrice.TextChanged -= TextChanged;
            TxtPrice.Text = TxtPrice.Text?.Replace(",", "");
            TxtPrice.TextChanged += TextChanged;

        }

        /// <summary>
        /// Same "#,0" reformatting as the Unfocused lambda in the constructor.
        /// </summary>
        void OnPriceUnfocused(object sender, FocusEventArgs e)
        {

            TxtPrice.TextChanged -= TextChanged;
            TxtPrice.Text = TypeConverter.ToNumberString(TxtPrice.Text, "{0:#,0}");
            TxtPrice.TextChanged += TextChanged;


        }

        protected override void OnSizeAllocated(double widthConstraint, double heightConstraint)
        {
            var vm = this.BindingContext as ProductDetailPageViewModel;

            var navigationPage = (Application.Current.MainPage as MainPage).Detail as NavigationPage;
            if (!OnRotated && navigationPage != null && IsLoaded && navigationPage.CurrentPage is ProductDetailPage)
            {
                if (IsPortrait && widthConstraint > heightConstraint || !IsPortrait && widthConstraint < heightConstraint)
                {
                    OnRotated = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Removing and re-adding each child moves it to the end of its parent's
                        // children, and that forces a new layout. The carousel is also shifted
                        // down 15 units.
                        carouselStack.Children.Remove(Carousel);
                        carouselStack.Children.Add(Carousel);
                        carouselStack.TranslationY = 15;

                        detailProxy.Children.Remove(bgProxy);
                        detailProxy.Children.Add(bgProxy);

                        var totalPriceStackParent = totalPriceStack.Parent as StackLayout;
                        // Assumes totalPriceStack's parent is a StackLayout.
                        totalPriceStackParent.Children.Remove(totalPriceStack);
                        totalPriceStackParent.Children.Add(totalPriceStack);

                        GC.Collect();

                    });
                    OnRotated = false;
                }
            }
            if (widthConstraint > heightConstraint)
            {
                IsPortrait = false;
            }
            else
            {
                IsPortrait = true;
            }

            if (Device.OS == TargetPlatform.iOS && widthConstraint > heightConstraint)
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    this.Padding = new Thickness(0, -2, 0, 0);
                }
                // On iOS, bgProxy is sized from the current TxtPrice height: 80 extra units in
                // landscape, 45 in portrait.
                bgProxy.HeightRequest = TxtPrice.Height + 80;
            }
            else if (Device.OS == TargetPlatform.iOS)
            {
                bgProxy.HeightRequest = TxtPrice.Height + 45;
                var iOSVersion = DependencyService.Get<SS.Xamarin.Services.IVersionService>();
                if (iOSVersion != null && iOSVersion.IsOver7iOS)
                {
                    this.Padding = new Thickness(0, 20, 0, 0);
                }
            }

            base.OnSizeAllocated(widthConstraint, heightConstraint);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rotation handling in OnSizeAllocated stays off until this three-second delay ends on
            // a thread-pool task.
            Task.Run(async () =>
            {
                await Task.Delay(3000);
                IsLoaded = true;
            });

            if (Device.OS == TargetPlatform.iOS)
            {
                // Uses the same portrait height as OnSizeAllocated, based on TxtPrice's height at
                // this moment.
                bgProxy.HeightRequest = TxtPrice.Height + 45;
                bgEntry.Padding = new Thickness(0, 0, 0, 0);
                bgButton.Padding = new Thickness(0, 0, 0, 2);
            }
        }
        /// <summary>
        /// Same logic as the "popped" subscription in the constructor.
        /// </summary>
        private async void OnPopped(NavBarDTO sender)
        {
            var mainPage = Application.Current.MainPage as MainPage;
            if (mainPage != null)
            {
                var detail = mainPage.Detail as NavigationPage;
                if (detail != null && detail.CurrentPage is ProductDetailImagePage)
                {
                    OnSizeAllocated(this.Width, this.Height);
                }
            }
        }
    }

    
}
