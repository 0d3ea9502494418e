using Prism.Commands;
using System;
using System.Windows;

namespace TagAccess.Models.Properties
{
    /// <summary>
    /// NotifyProfileProperty
    /// </summary>
    public class NotifyProfileProperty
    {
        #region Noitfy

        public event Action<string> SetProfileEvent;

        private DelegateCommand<string> _clickCommand;

        /// <summary>
        /// Gets the Click Command.
        /// </summary>
        public DelegateCommand<string> ClickCommand
        {
            get
            {
                return _clickCommand ?? (_clickCommand = new DelegateCommand<string>(OnClick));
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Selected
        /// </summary>
        public Visibility Selected { get; set; }

        /// <summary>
        /// On Click
        /// </summary>
        /// <param name="name">Profile Name</param>
        private void OnClick(string name)
        {
            // Forwards the command parameter, not Name, so the binding must pass the profile name.
            // With no subscriber the click does nothing.
            SetProfileEvent?.Invoke(name);
        }

        #endregion Noitfy
    }
}
