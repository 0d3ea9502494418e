/*
 * Generic single-value text dialog whose Name and Value are set by the caller. Closing defers to
 * CanCloseCallback with the raw Value and happens without any check when no callback is set.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Commands;
using TagAccess.Utilities;

namespace TagAccess.ViewModels.Dialog
{
    public class TextBoxDialogViewModel : BaseDialogViewModel
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public TextBoxDialogViewModel()
        {
        }

        ~TextBoxDialogViewModel()
        {
        }

        public override bool CanClose()
        {
            if (CanCloseCallback == null) { return true; }
            return CanCloseCallback(Value);
        }
    }
}
