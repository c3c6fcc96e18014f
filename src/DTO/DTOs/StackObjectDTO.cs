using System.Collections.Generic;
using Xamarin.Forms;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// One entry of App.PageStack: the page's name, its navigation stack and its view model.
    /// </summary>
    public class StackObjectDTO
    {
        public string PageName { get; set; }
        public IReadOnlyList<Page> PageStack { get; set; }
        public object BindingContext { get; set; }
    }
}
