/*
 * Keeps a separate DataWedgeBase for each of the RP902 and RM300P models. Each bundles an active
 * profile name and the output-interface, output-options and data-editing settings. Every method
 * other than UpdateEditingOptions resolves the model through GetTarget and forwards to the
 * matching sub-config. On the way it unpacks event-args fields into arguments, or turns stored
 * "On" text and enum names into typed values. GetTarget returns null for any other model, and the
 * methods that use it then throw NullReferenceException. UpdateEditingOptions switches on the
 * model itself and ignores other models.
 */
using System;
using TagAccess.Models.Events;
using evroBex;

namespace TagAccess.Models.Config
{
    public class DataWedgeBase
    {
        public string ActiveProfile { get; set; }
        public DataOutputInterfaceConfig DataOutputInterface { get; set; }
        public DataOutputOptionsConfig DataOutputOptions { get; set; }
        public DataEditingOptionsConfig DataEditingOptionsConfig { get; set; }

        /// <summary>
        /// A new model entry starts on profile "Default" with default sub-configs.
        /// </summary>
        public DataWedgeBase()
        {
            ActiveProfile = "Default";
            DataOutputInterface = new DataOutputInterfaceConfig();
            DataOutputOptions = new DataOutputOptionsConfig();
            DataEditingOptionsConfig = new DataEditingOptionsConfig();
        }
    }

    public class DataWedgeConfig
    {
        public DataWedgeBase RP902 { get; set; }
        public DataWedgeBase RM300P { get; set; }

        public DataWedgeConfig()
        {
            RP902 = new DataWedgeBase();
            RM300P = new DataWedgeBase();
        }

        public DataWedgeBase GetTarget(DeviceType model)
        {
            switch (model)
            {
                case DeviceType.RP902:
                    return RP902;
                case DeviceType.RM300P:
                    return RM300P;
                default:
                    return null;
            }
        }

        public void UpdateOutputInterface(DeviceType model, ConfigID id, string value)
        {
            var target = GetTarget(model);
            target.DataOutputInterface.Update(id, value);
        }

        public void UpdateChangeOutputOptions(DeviceType model, ConfigID id, string value)
        {
            var target = GetTarget(model);
            target.DataOutputOptions.Update(id, value);
        }

        /// <summary>
        /// Only the Timestamp and DataEditingType IDs are handled; any other ID or model is
        /// ignored. The DataEditingType text is stored as given, so a name that is not a member
        /// fails only later, when GetActiveDataEditingType parses it.
        /// </summary>
        public void UpdateEditingOptions(DeviceType model, ConfigID id, string value)
        {
            switch (model)
            {
                case DeviceType.RP902:
                    if (id == ConfigID.Timestamp) 
                    {
                        RP902.DataEditingOptionsConfig.Timestamp = value;
                        
                    }
                    else if (id == ConfigID.DataEditingType)
                    {
                        RP902.DataEditingOptionsConfig.ActiveDataEditingType = value;
                        
                    }
                    break;
                case DeviceType.RM300P:
                    if (id == ConfigID.Timestamp)
                    {
                        RM300P.DataEditingOptionsConfig.Timestamp = value;
                    }
                    else if (id == ConfigID.DataEditingType)
                    {
                        RM300P.DataEditingOptionsConfig.ActiveDataEditingType = value;
                    }
                    break;
            }
        }

        internal DataEditingOptionsConfig GetDataEditingOptionsConfig(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataEditingOptionsConfig;
        }

        internal DataEditingType GetActiveDataEditingType(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataEditingOptionsConfig.GetActiveDataEditingType();
        }

        public bool KeyboardDataWedge(DeviceType model)
        {
            var target = GetTarget(model);
            // An exact, case-sensitive match: "On" gives true, while "on" or "Off" gives false.
            // The same rule applies to NetworkDataWedge, ReadOnce and BeepOnRead below.
            return target.DataOutputInterface.KeyboardDataWedge == "On";
        }

        public bool NetworkDataWedge(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.NetworkDataWedge == "On";
        }

        public bool StreamToTCP(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.StreamToTCP;
        }

        public bool HttpPost(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.HttpPost;
        }

        public string HttpPostURL(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.URL;
        }     

        public int Interval(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.Interval;
        }

        public string AuthenticationMethod(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.AuthenticationMethod;
        }

        public string Username(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.Username;
        }

        public string Password(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputInterface.Password;
        }

        public OutputEncodingType Encoding(DeviceType model)
        {
            var target = GetTarget(model);
            // Enum.Parse throws ArgumentException if the stored text is not an OutputEncodingType
            // name. OutputMethod below behaves the same way with OutputMethodType.
            return System.Enum.Parse<OutputEncodingType>(target.DataOutputOptions.Encoding);
        }

        public bool ReadOnce(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputOptions.ReadOnce == "On";
        }

        public OutputMethodType OutputMethod(DeviceType model)
        {
            var target = GetTarget(model);
            return System.Enum.Parse<OutputMethodType>(target.DataOutputOptions.OutputMethod);
        }

        public int Duration(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputOptions.Duration;
        }


        public bool BeepOnRead(DeviceType model)
        {
            var target = GetTarget(model);
            return target.DataOutputOptions.BeepOnRead == "On";
        }

        public void AddAction(DeviceType model, DataEditingActionEventArgs eventArgs)
        {
            var target = GetTarget(model);
            // If no rule has eventArgs.RuleName, the editing config creates that rule with this
            // action.
            target.DataEditingOptionsConfig.AddAction(eventArgs.DataEditingType, eventArgs.RuleName, eventArgs.DataEditingAction, eventArgs.Value);
        }

        internal void RemoveAction(DeviceType model, DataEditingActionEventArgs eventArgs)
        {
            var target = GetTarget(model);
            // A rule name that is not found does nothing. An Index outside the rule's actions
            // throws.
            target.DataEditingOptionsConfig.RemoveAction(eventArgs.DataEditingType, eventArgs.RuleName, eventArgs.Index);
        }

        /// <summary>
        /// Moves an action by removing it at Index and then inserting at TargetIndex, a position in
        /// the list before the move; a downward move inserts one place earlier in the shortened list.
        /// With [A,B,C], moving A to 2 gives [B,A,C]. The inserted action takes its type, value and
        /// enabled flag from the event args.
        /// </summary>
        internal void SwitchAction(DeviceType model, DataEditingActionEventArgs eventArgs)
        {
            var target = GetTarget(model);
            target.DataEditingOptionsConfig.RemoveAction(eventArgs.DataEditingType, eventArgs.RuleName, eventArgs.Index);

            // Only downward moves are shifted by one. With [A,B,C], moving C from 2 to 0 inserts
            // at 0 and gives [C,A,B]. If the rule does not exist, the removal does nothing and
            // InsertAction creates the rule through AddAction.
            target.DataEditingOptionsConfig.InsertAction(eventArgs.DataEditingType, eventArgs.RuleName,
                eventArgs.TargetIndex - (eventArgs.Index < eventArgs.TargetIndex ? 1 : 0), eventArgs.DataEditingAction, eventArgs.Value, eventArgs.Enabled);
        }

        internal void UpdateAction(DeviceType model, DataEditingActionEventArgs eventArgs)
        {
            var target = GetTarget(model);
            // Overwrites the value and enabled flag of the action at Index in the first rule named
            // RuleName. The action type is left as it was.
            target.DataEditingOptionsConfig.UpdateAction(eventArgs.DataEditingType, eventArgs.RuleName, eventArgs.Index, eventArgs.Value, eventArgs.Enabled);
        }

        public void AddRule(DeviceType model, DataEditingRuleEventArgs e)
        {
            var target = GetTarget(model);
            target.DataEditingOptionsConfig.AddRule(e.DataEditingType, e.RuleName);
        }

        public void RemoveRule(DeviceType model, DataEditingRuleEventArgs e)
        {
            var target = GetTarget(model);
            target.DataEditingOptionsConfig.RemoveRule(e.DataEditingType, e.RuleName);
        }

        public void RenameRule(DeviceType model, DataEditingRuleEventArgs e)
        {
            var target = GetTarget(model);
            // e.Value carries the new name, and only the first rule with e.RuleName is renamed.
            target.DataEditingOptionsConfig.RenameRule(e.DataEditingType, e.RuleName, e.Value);
        }

        /// <summary>
        /// Moves a rule: it is copied, every rule with that name is removed, and the copy is
        /// inserted at TargetIndex, a position in the list before the move; a downward move inserts
        /// one place earlier in the shortened list. With [A,B,C], moving A to 2 gives [B,A,C].
        /// </summary>
        public void SwitchRule(DeviceType model, DataEditingRuleEventArgs e)
        {
            var target = GetTarget(model);

            // The copy is taken before RemoveRule, because RemoveRule drops every rule with this
            // name. The copy keeps the rule's actions, enabled flag and name for the reinsertion.
            var rules = target.DataEditingOptionsConfig.GetDataEditingRules(e.DataEditingType);
            DataEditingRule rule = null;
            foreach (var dataEditingRule in rules)
            {
                if (dataEditingRule.Name == e.RuleName) 
                {
                    rule = dataEditingRule.Copy();
                    break;
                }
            }

            target.DataEditingOptionsConfig.RemoveRule(e.DataEditingType, e.RuleName);
            // InsertRule renumbers every Index afterwards, so the Index value carried in the copy
            // is replaced.
            target.DataEditingOptionsConfig.InsertRule(e.DataEditingType, e.TargetIndex - (e.Index < e.TargetIndex ? 1 : 0), rule);
        }

        internal void EnableRule(DeviceType model, DataEditingRuleEventArgs e)
        {
            var target = GetTarget(model);
            target.DataEditingOptionsConfig.EnableRule(e.DataEditingType, e.RuleName, e.Enabled);
        }  

        public string GetActiveProfile(DeviceType model)
        {
            var target = GetTarget(model);
            return target.ActiveProfile;
        }

        public void UpdateActiveProfile(DeviceType model, string value)
        {
            var target = GetTarget(model);
            // The profile name is stored as given, with no check against existing profiles.
            target.ActiveProfile = value;
        }
    }

}
