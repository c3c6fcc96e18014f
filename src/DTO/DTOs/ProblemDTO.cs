/*
 * Backs a problem-report form whose six string fields are set through bindings. Every setter
 * funnels into one notifier, so a binding on IsValid is refreshed after any edit. IsValid is
 * worked out on each read and is not stored.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// A problem report. Every field is required; each change notifies the field and IsValid.
    /// </summary>
    public class ProblemDTO : INotifyPropertyChanged
    {
        private string requestTypeID;
        private string name;
        private string email;
        private string telephone;
        private string subject;
        private string description;

        public event PropertyChangedEventHandler PropertyChanged;

        public string RequestTypeID { get { return requestTypeID; } set { requestTypeID = value; OnPropertyChanged(); } }
        public string Name { get { return name; } set { name = value; OnPropertyChanged(); } }
        public string Email { get { return email; } set { email = value; OnPropertyChanged(); } }
        public string Telephone { get { return telephone; } set { telephone = value; OnPropertyChanged(); } }
        public string Subject { get { return subject; } set { subject = value; OnPropertyChanged(); } }
        public string Description { get { return description; } set { description = value; OnPropertyChanged(); } }

        /// <summary>
        /// True when no field is empty.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Whitespace counts as filled, so a Name of " " passes, because only null and ""
                // fail; the check stops at the first empty field.
                return !string.IsNullOrEmpty(RequestTypeID) && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Email)
                    && !string.IsNullOrEmpty(Telephone) && !string.IsNullOrEmpty(Subject) && !string.IsNullOrEmpty(Description);
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // IsValid has no setter, so this second event is its only change signal. It fires
            // right after the field's own event on every set, even when the value is unchanged.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsValid)));
        }
    }
}
