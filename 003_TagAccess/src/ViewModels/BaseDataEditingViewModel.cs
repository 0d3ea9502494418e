/*
 * Abstract base for data-editing view models: subclasses apply a DataEditingOptionsConfig through
 * Update, and the two Trigger methods raise the action and rule events with the view model as
 * sender.
 */
using System;
using TagAccess.Models.Config;
using TagAccess.Models.Events;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// A base view model with the implementation of IDataEditing interface
    /// </summary>
    public abstract class BaseDataEditingViewModel : BaseViewModel
    {
        #region Swagger
        /// <summary>
        /// Type of BaseDataEditingViewModel
        /// </summary>
        /// <value>Type of BaseDataEditingViewModel</value>
        public DataEditingType DataEditingType { get; set; }
        #endregion

        #region Implement Methods

        public abstract void Update(DataEditingOptionsConfig config);

        public void TriggerActionChangeEvent(DataEditingActionEventArgs e)
        {
            // Raising does nothing when no handler is attached, so callers need not check for
            // subscribers.
            ActionChangeEvent?.Invoke(this, e);
        }

        public void TriggerRuleChangeEvent(DataEditingRuleEventArgs e)
        {
            RuleChangeEvent?.Invoke(this, e);
        }

        #endregion

        public string SelectedRule;

        public EventHandler<DataEditingActionEventArgs> ActionChangeEvent;

        public EventHandler<DataEditingRuleEventArgs> RuleChangeEvent;
    }
}
