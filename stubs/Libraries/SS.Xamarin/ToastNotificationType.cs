// Stand-in for the vendor library SS.Xamarin: the toast kinds passed to IToastNotificator.
namespace SS.Xamarin
{
    public enum ToastNotificationType
    {
        Info,
        Success,
        Warning,
        Error,
        Danger,
        NoticeSmall
    }
}
