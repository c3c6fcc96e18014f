/*
 * Describes one menu entry: its title and icon, the page type to open, and program and menu codes
 * with a sequence number. It holds plain settable properties with no logic and no change
 * notification.
 */
using System;
using Xamarin.Forms;

namespace PELROBEX.DTOs
{
    public class MasterMenuItem
    {
       
        public string Title { get; set; }
        public ImageSource IconSource { get; set; }
        public Type TargetType { get; set; }
        public string ProgramPath { get; set; }
        public string ProgramCode { get; set; }
        public string ProgramName { get; set; }

        public string MenuCode { get; set; }

        public string LangCode { get; set; }

        public string MenuName { get; set; }

        public int MenuSequence { get; set; }

        public string IconPath { get; set; }
    }
}
