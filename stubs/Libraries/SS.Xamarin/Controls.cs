// Stand-in for the vendor library SS.Xamarin (SS.Xamarin.Controls): the observable base, the zoom container and the base page.
using System.ComponentModel;
using Xamarin.Forms;

namespace SS.Xamarin.Controls
{
    public class ObservableProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// On a phone it pinches to zoom and sends "RightSwipe"/"LeftSwipe" through MessagingCenter; a
    /// console host makes no gestures, so only the members the app calls are here.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        public static bool IsCallSwipe { get; set; }

        public void Reset()
        {
            if (Content == null) return;
            Content.Scale = 1;
            Content.TranslationX = 0;
            Content.TranslationY = 0;
        }
    }

    /// <summary>
    /// Forwards the page's appearing and disappearing to its XLabs view model.
    /// </summary>
    public class BaseContentPage : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as XLabs.Forms.Mvvm.ViewModel)?.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as XLabs.Forms.Mvvm.ViewModel)?.OnViewDisappearing();
        }
    }
}
