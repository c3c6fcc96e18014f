using System;
using Xamarin.Forms;

namespace PELROBEX.Controls
{
    /// <summary>
    /// A calendar date drawn apart from the others, here an auction date.
    /// </summary>
    public class SpecialDate
    {
        public SpecialDate(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public bool Selectable { get; set; }
    }
}
