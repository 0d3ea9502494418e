/*
 * Command that takes a tab control's selection-changed args, reads the newly selected tab's Tag as
 * a device category and asks the home view model to refresh its list for that category.
 */
using System;
using System.Windows.Controls;
using TagAccess.ViewModels;

namespace TagAccess.Commands
{
    public class CategoryCommand : BaseCommand
    {
        #region Fields

        /// <summary>
        /// The <see cref="HomeViewModel"/> instance.
        /// </summary>
        private readonly HomeViewModel _homeViewModel;

        #endregion

        public CategoryCommand(HomeViewModel homeViewModel)
        {
            _homeViewModel = homeViewModel;
        }

        public override void Execute(object parameter)
        {
            if (parameter != null)
            {
                var e = (SelectionChangedEventArgs)parameter;
                var tab = (TabItem)e.AddedItems[0];
                var category = tab.Tag.ToString();

                // Parsing ignores case, so a Tag of "pocket" selects Pocket; a Tag that names no
                // category leaves the list unchanged.
                if (Enum.TryParse(category, true, out DeviceCategory value))
                {
                    _homeViewModel.UpdateList(value);
                }
            }
        }
    }
}
