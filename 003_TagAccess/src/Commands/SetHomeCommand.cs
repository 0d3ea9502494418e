/*
 * Command that passes its parameter, cast to Device, to the main view model as the new home
 * device; a null parameter does nothing.
 */
using TagAccess.ViewModels;

namespace TagAccess.Commands
{
    public class SetHomeCommand : BaseCommand
    {
        #region Fields

        /// <summary>
        /// The <see cref="MainViewModel"/> instance.
        /// </summary>
        private readonly MainViewModel _mainViewModel;

        #endregion

        public SetHomeCommand(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        public override void Execute(object parameter)
        {
            if (parameter != null)
            {
                _mainViewModel.SetHomeDevice((Device)parameter);
            }
        }
    }
}
