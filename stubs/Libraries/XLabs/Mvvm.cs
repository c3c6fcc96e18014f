// Stand-in for XLabs.Forms (XLabs.Forms.Mvvm): the view-model base class, its navigation wrapper and the page factory.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace XLabs.Forms.Mvvm
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ViewModelNavigation Navigation { get; set; }

        /// <summary>
        /// Raises this class's own PropertyChanged, not that of a subclass that redeclares the event.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void OnViewAppearing() { }

        public virtual void OnViewDisappearing() { }
    }

    public class ViewModelNavigation
    {
        private readonly INavigation navigation;

        public ViewModelNavigation(INavigation navigation)
        {
            this.navigation = navigation;
        }

        public Task PopAsync(bool animated = true)
        {
            return navigation.PopAsync(animated);
        }
    }

    public static class ViewFactory
    {
        public static Page CreatePage<TViewModel, TPage>(Action<TViewModel, TPage> initialiser = null)
            where TViewModel : ViewModel, new()
            where TPage : Page, new()
        {
            var page = new TPage();
            var viewModel = new TViewModel();
            viewModel.Navigation = new ViewModelNavigation(page.Navigation);
            // The initialiser runs before binding, so what it sets shows however it was announced.
            initialiser?.Invoke(viewModel, page);
            page.BindingContext = viewModel;
            return page;
        }
    }
}
