/*
 * Chooses which rule editor the view shows, basic or advanced, from the config's active data
 * editing type, and keeps an action list alongside it. Action events from the basic editor, the
 * advanced editor and the action list are all raised onward. Rule events come only from the
 * advanced editor, and they also refresh the action list for the selected rule. Every refresh
 * detaches the handlers before updating the children and reattaches them afterwards, so each
 * handler stays attached once.
 */
using System;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;

namespace TagAccess.ViewModels
{
    public class DataEditingTypeViewModel : BaseDataEditingViewModel
    {
        private DataEditingOptionsConfig _config;

        private BasicDataEditingViewModel _basicViewModel;
        private AdvancedDataEditingViewModel _advancedViewModel;

        /// <summary>
        /// Points at one of the two private editors; any active type other than Basic selects the
        /// advanced one.
        /// </summary>
        public BaseDataEditingViewModel RuleEditViewModel { get; set; }
        public ActionListViewModel ActionListViewModel { get; set; }

        public DataEditingTypeViewModel(DataEditingOptionsConfig config)
        {
            this._config = config;

            DataEditingType dataType = _config.GetActiveDataEditingType();

            _basicViewModel = new BasicDataEditingViewModel(_config);
            _basicViewModel.ActionChangeEvent += OnActionChangeEvent;

            _advancedViewModel = new AdvancedDataEditingViewModel(_config);
            _advancedViewModel.ActionChangeEvent += OnActionChangeEvent;
            _advancedViewModel.RuleChangeEvent += OnRuleChagneEvent;

            if (dataType == DataEditingType.Basic)
            {
                RuleEditViewModel = _basicViewModel;
            }
            else
            {
                RuleEditViewModel = _advancedViewModel;
            }

            this.ActionListViewModel = new ActionListViewModel(_config);
            this.ActionListViewModel.ActionChangeEvent += OnActionChangeEvent;
        }

        ~DataEditingTypeViewModel()
        {
            Dispose(false);
        }

        public override void Update(DataEditingOptionsConfig config)
        {
            this._config = config;
            Update();
        }

        public void Update()
        {
            // Release comes first so the += lines below restore a single subscription each;
            // without it every Update would add one more handler and forward each event several
            // times.
            this.Release();

            this._basicViewModel.Update(this._config);
            this._advancedViewModel.Update(this._config);

            if (this._config.GetActiveDataEditingType() == DataEditingType.Basic)
            {
                RuleEditViewModel = _basicViewModel;
            }
            else
            {
                RuleEditViewModel = _advancedViewModel;
            }

            this.NotifyPropertyChanged("RuleEditViewModel");

            this._basicViewModel.ActionChangeEvent += OnActionChangeEvent;

            this._advancedViewModel.ActionChangeEvent += OnActionChangeEvent;
            this._advancedViewModel.RuleChangeEvent += OnRuleChagneEvent;

            this.ActionListViewModel.Update(this._config);
            this.NotifyPropertyChanged("ActionListViewModel");
            this.ActionListViewModel.ActionChangeEvent += OnActionChangeEvent;
        }

        private void OnActionChangeEvent(object sender, DataEditingActionEventArgs e)
        {
            TriggerActionChangeEvent(e);
        }

        private void OnRuleChagneEvent(object sender, DataEditingRuleEventArgs e)
        {
            // The action list is detached while it is rebuilt for the current editor's
            // SelectedRule, so events raised by that rebuild are not forwarded.
            this.ActionListViewModel.ActionChangeEvent -= OnActionChangeEvent;
            this.ActionListViewModel.Update(this._config, this.RuleEditViewModel.SelectedRule);
            this.NotifyPropertyChanged("ActionListViewModel");
            this.ActionListViewModel.ActionChangeEvent += OnActionChangeEvent;
            // A rule event whose ConfigRule is Selected only refreshes the action list; every
            // other kind is also raised onward.
            if (e.ConfigRule != ConfigRuleType.Selected)
            {
                TriggerRuleChangeEvent(e);
            }
        }

        private void Release()
        {
            _basicViewModel.ActionChangeEvent -= OnActionChangeEvent;

            _advancedViewModel.ActionChangeEvent -= OnActionChangeEvent;
            _advancedViewModel.RuleChangeEvent -= OnRuleChagneEvent;

            ActionListViewModel.ActionChangeEvent -= OnActionChangeEvent;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Release();
                    _advancedViewModel.Dispose();

                    ActionListViewModel.Dispose();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Does the same action-list refresh as the rule handler, but with a new config passed in
        /// from outside; the two rule editors are not updated here.
        /// </summary>
        internal void UpdateActionList(DataEditingOptionsConfig config)
        {
            this._config = config;
            ActionListViewModel.ActionChangeEvent -= OnActionChangeEvent;
            this.ActionListViewModel.Update(this._config, this.RuleEditViewModel.SelectedRule);
            this.NotifyPropertyChanged("ActionListViewModel");
            this.ActionListViewModel.ActionChangeEvent += OnActionChangeEvent;
        }
    }
}
