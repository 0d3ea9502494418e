/*
 * Models data editing as two rule lists, Basic and Advanced. Each rule has a name, an enabled flag
 * and an ordered list of actions, and each action holds a type name, a value and an enabled flag.
 * DataEditingOptionsConfig is the entry point: each operation picks a list through TargetType,
 * finds a rule by name and hands action edits to that DataEditingRule. Rules and actions both keep
 * an Index field, which the Reorder methods rewrite to 0..n-1 after inserts and removals. The Copy
 * methods copy down to the actions, so a copied config can be edited without changing the
 * original.
 */
using System.Collections.Generic;

namespace TagAccess.Models.Config
{
    public class DataEditingAction 
    {
        public int Index { get; set; }
        /// <summary>
        /// Stores the name of a DataEditingActionType member, not the enum value. DataEditingRule
        /// sets it through ToString, and DataEditingActionType() parses it back.
        /// </summary>
        public string ActionType { get; set; }
        public string Value { get; set; }
        public bool Enabled { get; set; }

        public DataEditingAction() 
        {
            Enabled = true;
        }

        public DataEditingAction Copy()
        {
            return new DataEditingAction
            {
                Index = Index,
                Enabled = Enabled,
                Value = Value,
                ActionType = ActionType,
            };
        }

        public DataEditingActionType DataEditingActionType()
        {
            // Enum.Parse throws if ActionType is null or is not a member name. The match is
            // case-sensitive.
            return System.Enum.Parse<DataEditingActionType>(ActionType);
        }
    }

    public class DataEditingOptionsConfig
    {
        public string Timestamp { get; set; }
        /// <summary>
        /// Holds a DataEditingType name. GetActiveDataEditingType parses it and throws on text that
        /// is not a member name.
        /// </summary>
        public string ActiveDataEditingType { get; set; }
        public List<DataEditingRule> Basic { get; set; }
        public List<DataEditingRule> Advanced { get; set; }

        public DataEditingOptionsConfig()
        {
            // Kept as a template with angle-bracket fields. Nothing in this class expands it.
            Timestamp = "<yyyy>/<MM>/<dd>T<HH>:<mm>:<ss>";
            ActiveDataEditingType = DataEditingType.Basic.ToString();
            Basic = new List<DataEditingRule>();
            Advanced = new List<DataEditingRule>();
        }

        ~DataEditingOptionsConfig()
        {
            Release();
        }

        public DataEditingOptionsConfig Copy()
        {
            // The new instance starts with empty lists from its constructor. The Clear calls keep
            // them empty before each rule is copied in, in order, so the Index values carry over
            // unchanged.
            DataEditingOptionsConfig result = new DataEditingOptionsConfig
            {
                Timestamp = Timestamp,
                ActiveDataEditingType = ActiveDataEditingType,
            };

            result.Basic.Clear();
            foreach (DataEditingRule rule in Basic)
            {
                result.Basic.Add(rule.Copy());
            }

            result.Advanced.Clear();
            foreach (DataEditingRule rule in Advanced)
            {
                result.Advanced.Add(rule.Copy());
            }

            return result;
        }

        public DataEditingType GetActiveDataEditingType()
        {
            return System.Enum.Parse<DataEditingType>(ActiveDataEditingType);
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made to it show up in this config.
        /// </summary>
        public List<DataEditingRule> GetActiveRules()
        {
            var dataEditingType = GetActiveDataEditingType();
            return TargetType(dataEditingType);
        }

        public List<DataEditingRule> GetDataEditingRules(DataEditingType dataEditingType)
        {
            return TargetType(dataEditingType);
        }

        /// <summary>
        /// Returns the first rule with exactly that name, or null if there is none.
        /// </summary>
        public DataEditingRule GetRule(DataEditingType dataEditingType, string ruleName) 
        {
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == ruleName)
                {
                    return rule;
                }
            }
            return null;
        }

        public void AddRule(DataEditingType dataEditingType, string ruleName)
        {
            // The new rule's Index is the list length before the append: with 3 rules it gets
            // Index 3. Names are not compared, so a second rule with the same name can be added.
            DataEditingRule rule = new DataEditingRule { Index = TargetType(dataEditingType).Count, Name = ruleName };
            TargetType(dataEditingType).Add(rule);
        }

        public void RemoveRule(DataEditingType dataEditingType, string ruleName)
        {
            // Removes every rule with that name, not just the first. The remaining rules go back
            // into the same list as copies, so a DataEditingRule taken from this list earlier is
            // no longer in it afterwards. Reorder then closes the gap: Indexes [0,1,2] with rule 1
            // removed become [0,1].
            List<DataEditingRule> rulesCopied = new List<DataEditingRule>();
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name != ruleName)
                {
                    rulesCopied.Add(rule.Copy());
                }
            }
            TargetType(dataEditingType).Clear();
            foreach (var rule in rulesCopied)
            {
                TargetType(dataEditingType).Add(rule.Copy());
            }

            Reorder(dataEditingType);
        }

        public void InsertRule(DataEditingType dataEditingType, int index, DataEditingRule newRule)
        {
            // An index one past the end is pulled back by one. With 3 rules, index 4 inserts at 3,
            // the end; index 5 still throws.
            TargetType(dataEditingType).Insert(index - (TargetType(dataEditingType).Count < index ? 1 : 0), newRule);
            Reorder(dataEditingType);
        }

        public void RenameRule(DataEditingType dataEditingType, string originalRuleName, string newRuleName)
        {
            // Only the first rule with the old name is renamed. If no rule matches, nothing
            // changes.
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == originalRuleName)
                {
                    rule.Name = newRuleName;
                    break;
                }
            }
        }

        public void EnableRule(DataEditingType dataEditingType , string ruleName, bool enabled)
        {
            // As in RenameRule, only the first rule with that name is changed.
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == ruleName)
                {
                    rule.Enabled = enabled;
                    return;
                }
            }
        }

        private void Reorder(DataEditingType dataEditingType)
        {
            int index = 0;
            foreach (var rule in TargetType(dataEditingType))
            {
                rule.Index = index++;
            }
        }

        public void AddAction(DataEditingType dataEditingType, string ruleName, DataEditingActionType actionType, string value)
        {
            // When no rule has that name, a new rule is created with this action and appended to
            // the chosen list.
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == ruleName) 
                {
                    rule.Add(actionType, value);
                    return;
                }
            }

            DataEditingRule newRule = new DataEditingRule() { Name = ruleName };
            newRule.Add(actionType, value);
            TargetType(dataEditingType).Add(newRule);
        }

        public void UpdateAction(DataEditingType dataEditingType, string ruleName, int index, string value, bool enabled)
        {
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == ruleName)
                {
                    rule.Update(index, value, enabled);
                    return;
                }
            }
        }

        public void InsertAction(DataEditingType dataEditingType, string ruleName, int index, DataEditingActionType actionType, string value, bool enabled)
        {
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == ruleName)
                {
                    rule.Insert(index, actionType, value, enabled);
                    return;
                }
            }

            // With no matching rule, this falls back to AddAction, which creates the rule and
            // appends the action at the end whatever index was asked for.
            AddAction(dataEditingType, ruleName, actionType, value);
        }

        /// <summary>
        /// Does nothing if the rule is missing. An index outside the rule's action list throws
        /// ArgumentOutOfRangeException from List.RemoveAt.
        /// </summary>
        public void RemoveAction(DataEditingType dataEditingType, string ruleName, int index)
        {
            foreach (var rule in TargetType(dataEditingType))
            {
                if (rule.Name == ruleName)
                {
                    rule.Remove(index);
                    return;
                }
            }
        }

        private List<DataEditingRule> TargetType(DataEditingType dataEditingType)
        {
            // Any value other than Basic selects the Advanced list.
            return dataEditingType == DataEditingType.Basic ? Basic : Advanced;
        }

        private void Release() 
        {
            Basic = null;
            Advanced = null;
        }
    }

    public class DataEditingRule 
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public List<DataEditingAction> Actions { get; set; }

        /// <summary>
        /// A new rule is named "Default", is enabled and has no actions.
        /// </summary>
        public DataEditingRule()
        {
            Name = "Default";
            Enabled = true;
            Actions = new();
        }

        ~DataEditingRule()
        {
            Actions = null;
        }

        /// <summary>
        /// Each action is copied as well, so edits to the result do not reach this rule.
        /// </summary>
        public DataEditingRule Copy() 
        {
            DataEditingRule result = new DataEditingRule() { Index = Index, Name = Name, Enabled = Enabled };
            foreach (var action in Actions)
            {
                result.Actions.Add(action.Copy());
            }
            return result;
        }

        public void Add(DataEditingActionType actionType, string value)
        {
            DataEditingAction action = new DataEditingAction { ActionType = actionType.ToString() };
            action.Value = value;
            // The appended action's Index is the action count before the add. It stays enabled by
            // the DataEditingAction constructor.
            action.Index = Actions.Count;
            Actions.Add(action);
        }

        public void Remove(int index)
        {
            // RemoveAt throws when index is negative or not below Actions.Count. Reorder then
            // renumbers: removing index 0 of three actions leaves Indexes 0 and 1.
            Actions.RemoveAt(index);
            Reorder();
        }

        public void Insert(int index, DataEditingActionType actionType, string value, bool enabled)
        {
            DataEditingAction action = new DataEditingAction { ActionType = actionType.ToString() };
            action.Value = value;
            action.Enabled = enabled;
            // Uses the same pull-back as InsertRule. With 2 actions, index 3 inserts at 2.
            Actions.Insert(index - (Actions.Count < index ? 1 : 0), action);
            Reorder();
        }

        public void Update(int index, string value, bool enabled)
        {
            // index is the position in the list; Reorder keeps it equal to each action's Index
            // field. An out-of-range index throws ArgumentOutOfRangeException.
            Actions[index].Value = value;
            Actions[index].Enabled = enabled;
        }
            
        private void Reorder() 
        {
            int index = 0;
            foreach (var action in Actions)
            {
                action.Index = index++;
            }
        }
    }
}
