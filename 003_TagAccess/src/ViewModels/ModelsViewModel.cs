/*
 * Builds a category-filtered copy of the main view model's device models and passes a chosen
 * device back to the main view model for configuration. The constructor shows every category.
 * UpdateModelList rebuilds the list each time.
 */
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Linq;

namespace TagAccess.ViewModels
{
    public class ModelsViewModel : BaseViewModel
    {
        #region Fildes
        MainViewModel _mainViewModel;
        bool _isExpended;
        ObservableCollection<Device> _modelsList;
        DelegateCommand<Device> _modelConfigCommand;
        #endregion

        #region Propertyes
        public DelegateCommand<Device> ModelConfigCommand =>
            _modelConfigCommand ?? (_modelConfigCommand = new DelegateCommand<Device>(SelectModel));
        public ObservableCollection<Device> ModelsList => _modelsList ?? (_modelsList = new ObservableCollection<Device>());
        public bool IsExpended
        {
            get { return _isExpended; }
            set { _isExpended = value; NotifyPropertyChanged("IsExpended"); }
        }
        #endregion

        public ModelsViewModel(MainViewModel mainViewModel)
        {
            // Must be assigned before UpdateModelList runs, because that method reads
            // _mainViewModel.ModelsList.
            _mainViewModel = mainViewModel;
            IsExpended = true;
            UpdateModelList(DeviceCategory.All);
        }
        ~ModelsViewModel() { ModelsList.Clear(); }


        /// <summary>
        /// Updates displayed models on config view by device category
        /// </summary>
        /// <param name="category">Selected category</param>
        public void UpdateModelList(DeviceCategory category)
        {
            // Clearing first keeps repeated calls from adding the same device twice.
            ModelsList.Clear();
            // Passing DeviceCategory.All matches every device whatever its own category.
            foreach(Device d in _mainViewModel.ModelsList) 
                if((d.Category == category) || category == DeviceCategory.All)
                    ModelsList.Add(d);
            NotifyPropertyChanged("ModelsList");
        }

        private void SelectModel(Device device)
        {
            // The main view model receives the device to configure.
            _mainViewModel.SetModelConfig(device);
        }
    }
}
