using TagAccess.Models;
using TagAccess.Services;
using TagAccess.Utilities;


namespace TagAccess.ViewModels.Dialog
{
    /// <summary>
    /// ViewModel provides functionality to edit HTTP Post settings.
    /// </summary>
    public class HttpPostViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// URL of HttpPost.
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// Interval of HttpPost.
        /// </summary>
        public string Interval { get; set; }

        /// <summary>
        /// Settings of HttpPost.
        /// </summary>
        public string Settings
        {
            // Serializes through HttpPost. int.Parse throws on text that is not a whole number, so
            // read this only after CanClose has accepted Interval.
            get
            {
                return new HttpPost()
                {
                    URL = URL,
                    Interval = int.Parse(Interval)
                }.ToString();
            }

            set
            {
                // Interval is kept as text so any typed input can be held and then reported by
                // CanClose instead of failing in the binding.
                HttpPost httpPost = HttpPost.Parse(value);

                URL = httpPost.URL;
                Interval = httpPost.Interval.ToString();
            }
        }

        /// <summary>
        /// Construction function.
        /// </summary>
        public HttpPostViewModel()
        {
        }

        /// <summary>
        /// Destruction function.
        /// </summary>
        ~HttpPostViewModel()
        {
        }

        /// <summary>
        /// Method is called by dialog service when user want to close dialog.
        /// </summary>
        /// <returns>True if user can close dialog, false otherwise.</returns>
        public override bool CanClose()
        {
            try
            {
                // Accepted range is 1 to 2147483647. Zero and negative numbers are rejected here.
                // Null, empty, non-numeric or overflowing text (for example "2147483648") makes
                // int.Parse throw and is rejected in the catch with the same message.
                if (int.Parse(Interval) <= 0)
                {
                    MessageDialogViewModel viewModel = new MessageDialogViewModel()
                    {
                        Description = General.Translate("ValueIsInvalid") +
                            " [" + General.Translate(ConfigID.NetworkDataWedgeInterval.ToString()) + "] (1 - 2147483647)"
                    };

                    ((IDialogService)new DialogService()).ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                    {
                        // Nothing to do.
                    });

                    return false;
                }
            }
            catch
            {
                MessageDialogViewModel viewModel = new MessageDialogViewModel()
                {
                    Description = General.Translate("ValueIsInvalid") +
                        " [" + General.Translate(ConfigID.NetworkDataWedgeInterval.ToString()) + "] (1 - 2147483647)"
                };

                ((IDialogService)new DialogService()).ShowDialog(General.Translate("HomeTitle"), viewModel, (result) =>
                {
                    // Nothing to do.
                });

                return false;
            }

            // Validation has already passed, so reading Settings cannot throw here. Without a
            // callback the dialog may always close.
            return CanCloseCallback != null ? CanCloseCallback(Settings) : true;
        }
    }
}
