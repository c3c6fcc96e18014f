// Stand-in for Rg.Plugins.Popup (1.0.x static API): popup pages and the popup stack shown over the current page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool IsAnimating { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => popupStack.AsReadOnly();

        /// <summary>
        /// Raised after each push or pop, so the screen can show the popup on top.
        /// </summary>
        public static event EventHandler Changed;

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            // Parented to the application so resources, bindings and DisplayAlert work as on a page.
            page.Parent = Application.Current;
            popupStack.Add(page);
            Changed?.Invoke(null, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            var page = popupStack[popupStack.Count - 1];
            popupStack.RemoveAt(popupStack.Count - 1);
            page.Parent = null;
            Changed?.Invoke(null, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.PushAsync(page, animate);
        }
    }
}
