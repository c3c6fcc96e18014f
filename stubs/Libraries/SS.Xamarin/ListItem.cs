// Stand-in for the vendor library SS.Xamarin (SS.Xamarin.DTOs): a picker item as the backend's list calls return it.
namespace SS.Xamarin.DTOs
{
    public class ListItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
