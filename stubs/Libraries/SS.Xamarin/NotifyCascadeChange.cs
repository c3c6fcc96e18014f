// Stand-in for the vendor library SS.Xamarin (SS.Xamarin.Utilities): the callback a DTO invokes when a cascading field changes.
using System.Threading.Tasks;

namespace SS.Xamarin.Utilities
{
    public delegate Task NotifyCascadeChange(string propertyName);
}
