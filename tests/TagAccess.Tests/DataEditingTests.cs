/*
 * Runs the data-editing engine in General on fixed reads and checks the exact text it produces.
 * Edit repeats the per-read flow over a config built through DataWedgeConfig, so the rules go
 * through the same add, update and switch calls the dialogs use. Run instead builds one rule on
 * its own and runs it with the timestamp "TS" and the RSSI "-50". The read time is a fixed
 * DateTime, so every timestamp token gives known digits, and the rule values are the models' JSON,
 * so serialization and the engine are tested together.
 */
using System;
using System.Collections.Generic;
using evroBex;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Utilities;
using Xunit;

namespace TagAccess.Tests
{
    /// <summary>
    /// Data editing as MainViewModel.ExecuteDataEditing runs it on each read: the rules are built
    /// the way the editing dialogs hand them to DataWedgeConfig, the values in the models' JSON.
    /// </summary>
    public class DataEditingTests
    {
        /// <summary>
        /// Fixed read time 2026-03-04 05:06:07.089; the milliseconds make "&lt;fff&gt;" give "089",
        /// and the single-digit day and month show "&lt;d&gt;" and "&lt;M&gt;" without padding.
        /// </summary>
        private static readonly DateTime Read = new DateTime(2026, 3, 4, 5, 6, 7, 89);

        /// <summary>
        /// The action models' ToString gives the JSON text that an action stores as its Value.
        /// </summary>
        private static string Json(object model) => model.ToString();

        private static void AddAction(TagAccessConfig config, DataEditingType type, string rule, DataEditingActionType action, string value)
        {
            // Every action goes to the RP902 options as an Add, with the same event args the
            // editing dialogs raise.
            config.DataWedgeConfig.AddAction(DeviceType.RP902, new DataEditingActionEventArgs
            {
                DataEditingType = type, RuleName = rule, DataEditingAction = action, Value = value, ConfigAction = ConfigActionType.Add
            });
        }

        /// <summary>
        /// MainViewModel.ExecuteDataEditing: one timestamp for all rules; Basic runs the "Default"
        /// rule, Advanced runs the active rules in order and a null from any rule drops the read.
        /// </summary>
        private static string Edit(TagAccessConfig config, string src, string rssi)
        {
            DataEditingOptionsConfig options = config.GeDataEditingOptionsConfig(DeviceType.RP902);
            // The timestamp is converted once before any rule runs, so every rule and every
            // <TIMESTAMP> in it sees the same text.
            string ts = General.ConvertTimestamp(Read, options.Timestamp);
            if (options.GetActiveDataEditingType() == DataEditingType.Basic)
            {
                // Basic ignores all other rules and runs only the one named "Default".
                return General.ExecuteBasicRule(src, ts, rssi, options.GetRule(DataEditingType.Basic, "Default"));
            }
            string dst = src;
            foreach (DataEditingRule rule in options.GetActiveRules())
            {
                // Each rule gets the previous rule's output, not the original read.
                dst = General.ExecuteAdvancedRule(dst, ts, rssi, rule);
                if (dst == null)
                {
                    return null;
                }
            }
            return dst;
        }

        private static string Run(string src, params (DataEditingActionType Type, object Value)[] actions)
        {
            var rule = new DataEditingRule();
            foreach (var a in actions)
            {
                // Plain strings such as a suffix are stored as they are; any other value is a
                // model and is stored as its JSON.
                rule.Add(a.Type, a.Value as string ?? Json(a.Value));
            }
            return General.ExecuteAdvancedRule(src, "TS", "-50", rule);
        }

        [Fact]
        public void BasicRuleEditsEachRead()
        {
            var config = new TagAccessConfig();
            AddAction(config, DataEditingType.Basic, "Default", DataEditingActionType.Prefix, "<TIMESTAMP>,");
            AddAction(config, DataEditingType.Basic, "Default", DataEditingActionType.Suffix, ",<RSSI>");
            AddAction(config, DataEditingType.Basic, "Default", DataEditingActionType.Terminator, DataEditingTerminator.CR_LF.ToString());
            AddAction(config, DataEditingType.Basic, "Default", DataEditingActionType.Replace, Json(new Replace { Target = "AA", Value = "<TAB>" }));

            // Replace turns "AA" into a tab, giving "E2\t01"; the prefix adds the timestamp in the
            // default format, the suffix adds ",-61", and the CR_LF terminator ends the text with
            // "\r\n".
            Assert.Equal("2026/03/04T05:06:07,E2\t01,-61\r\n", Edit(config, "E2AA01", "-61"));
        }

        [Fact]
        public void AdvancedRulesRunInOrderAndValidationDropsTheRead()
        {
            var config = new TagAccessConfig();
            // Switching to Advanced makes Edit take the rule loop instead of the "Default" rule.
            config.DataWedgeConfig.UpdateEditingOptions(DeviceType.RP902, ConfigID.DataEditingType, DataEditingType.Advanced.ToString());
            config.DataWedgeConfig.UpdateEditingOptions(DeviceType.RP902, ConfigID.Timestamp, "<HH><mm>");
            foreach (string name in new[] { "First", "Second" })
            {
                config.DataWedgeConfig.AddRule(DeviceType.RP902, new DataEditingRuleEventArgs { DataEditingType = DataEditingType.Advanced, RuleName = name, ConfigRule = ConfigRuleType.Add });
            }
            AddAction(config, DataEditingType.Advanced, "First", DataEditingActionType.Insert, Json(new Insert { Index = 2, Content = "-<TIMESTAMP>-" }));
            AddAction(config, DataEditingType.Advanced, "First", DataEditingActionType.Case, Json(new Case { Index = 1, Length = 2, Lowercase = true }));
            AddAction(config, DataEditingType.Advanced, "Second", DataEditingActionType.Validation, Json(new Validation { RegExp = "^e2-", StopAction = true, EmptyData = true }));
            AddAction(config, DataEditingType.Advanced, "Second", DataEditingActionType.Substitution, Json(new Substitution { RegExp = "-(\\d+)-", Substitute = "[$1]" }));
            AddAction(config, DataEditingType.Advanced, "Second", DataEditingActionType.AdvancedReplace, Json(new AdvancedReplace { Index = 9, Length = 0, Content = "<RSSI>" }));

            // Trace of "E2AB" with the timestamp "0506": Insert at 2 gives "E2-0506-AB", Case
            // lowers characters 1 to 2 to "e2-0506-AB", the validation matches, Substitution makes
            // "e2[0506]AB", and replacing from position 9 to the end with the RSSI gives
            // "e2[0506]-61".
            Assert.Equal("e2[0506]-61", Edit(config, "E2AB", "-61"));
            // "30AB" becomes "30-0506-AB" and fails "^e2-"; with StopAction and EmptyData set, the
            // whole read is dropped.
            Assert.Null(Edit(config, "30AB", "-61"));
        }

        /// <summary>
        /// RuleListViewModel.Drop: the dragged rule's Index and the drop's InsertIndex, a position in
        /// the list before the move, handed to SwitchRule.
        /// </summary>
        [Fact]
        public void DroppedRuleLandsWhereItIsDropped()
        {
            var config = new TagAccessConfig();
            foreach (string name in new[] { "A", "B", "C" })
            {
                config.DataWedgeConfig.AddRule(DeviceType.RM300P, new DataEditingRuleEventArgs { DataEditingType = DataEditingType.Advanced, RuleName = name, ConfigRule = ConfigRuleType.Add });
            }
            // The list is fetched once, and the assertions read the new order back from it after
            // each switch.
            List<DataEditingRule> rules = config.GeDataEditingOptionsConfig(DeviceType.RM300P).GetDataEditingRules(DataEditingType.Advanced);
            string Drop(string name, int insertIndex)
            {
                // The rule's Index is looked up again at each drop because the first move changes
                // it.
                DataEditingRule rule = rules.Find(r => r.Name == name);
                config.DataWedgeConfig.SwitchRule(DeviceType.RM300P, new DataEditingRuleEventArgs
                {
                    Index = rule.Index, DataEditingType = DataEditingType.Advanced, RuleName = name, ConfigRule = ConfigRuleType.Switch, TargetIndex = insertIndex
                });
                return string.Join(",", rules.ConvertAll(r => r.Name));
            }

            // A, at 0, dropped at position 2, which is before C in the old order, lands between B
            // and C; C dropped at 0 then goes to the front.
            Assert.Equal("B,A,C", Drop("A", 2));
            Assert.Equal("C,B,A", Drop("C", 0));
        }

        /// <summary>
        /// A failed Validation: StopAction ends the rule (EmptyData then drops the read), otherwise
        /// the later actions go on with the data as processed or emptied.
        /// </summary>
        [Theory]
        [InlineData("^E", true, true, "E1!")]
        [InlineData("^X", true, true, null)]
        [InlineData("^X", true, false, "E1")]
        [InlineData("^X", false, true, "!")]
        [InlineData("^X", false, false, "E1!")]
        public void ValidationStopsOrGoesOn(string regExp, bool stop, bool empty, string expected)
        {
            // A match leaves "E1" for the suffix; stop with empty drops the read; stop alone keeps
            // "E1" and skips the suffix; empty alone puts "!" on empty data; neither keeps "E1"
            // and adds "!".
            Assert.Equal(expected, Run("E1",
                (DataEditingActionType.Validation, new Validation { RegExp = regExp, StopAction = stop, EmptyData = empty }),
                (DataEditingActionType.Suffix, "!")));
        }

        /// <summary>
        /// Index counts from 1; Length 0 or past the end reaches the end; an Index past the end
        /// changes nothing. Insert's Index is the number of characters kept in front.
        /// </summary>
        [Theory]
        [InlineData(2, 2, "A##DEF", "AbcDEF", "aBCdef")]
        [InlineData(3, 0, "AB##", "ABcdef", "abCDEF")]
        [InlineData(5, 9, "ABCD##", "ABCDef", "abcdEF")]
        [InlineData(7, 1, "ABCDEF", "ABCDEF", "abcdef")]
        public void RangesOfReplaceAndCase(int index, int length, string replaced, string lowered, string raised)
        {
            // With "ABCDEF": (2,2) covers "BC", (3,0) covers "CDEF", (5,9) is cut at the end to
            // "EF", and Index 7 lies past the six characters, so nothing changes.
            Assert.Equal(replaced, Run("ABCDEF", (DataEditingActionType.AdvancedReplace, new AdvancedReplace { Index = index, Length = length, Content = "##" })));
            Assert.Equal(lowered, Run("ABCDEF", (DataEditingActionType.Case, new Case { Index = index, Length = length, Lowercase = true })));
            Assert.Equal(raised, Run("abcdef", (DataEditingActionType.Case, new Case { Index = index, Length = length, Lowercase = false })));
        }

        [Theory]
        [InlineData(0, "<CR><LF>", "\r\nAB")]
        [InlineData(9, "<CRLF>", "AB\r\n")]
        public void InsertAtTheEdges(int index, string content, string expected)
        {
            // Index 0 puts the content in front and 9 lies past the end and appends it; "<CR><LF>"
            // and "<CRLF>" both give "\r\n".
            Assert.Equal(expected, Run("AB", (DataEditingActionType.Insert, new Insert { Index = index, Content = content })));
        }

        [Fact]
        public void DisabledActionsAndRulesLeaveTheDataAlone()
        {
            var rule = new DataEditingRule();
            rule.Add(DataEditingActionType.Prefix, "P");
            // The last argument stores the suffix action disabled, and the result "PE1" shows that
            // only the prefix ran.
            rule.Insert(1, DataEditingActionType.Suffix, "S", false);
            // An empty timestamp and RSSI are enough because no action here uses a token.
            Assert.Equal("PE1", General.ExecuteAdvancedRule("E1", "", "", rule));
            // Turning the whole rule off leaves even its enabled prefix unused.
            rule.Enabled = false;
            Assert.Equal("E1", General.ExecuteAdvancedRule("E1", "", "", rule));
        }

        /// <summary>
        /// Only date and time tokens are converted; field symbols and other text stay as written.
        /// </summary>
        [Theory]
        [InlineData("<yyyy>/<MM>/<dd>T<HH>:<mm>:<ss>", "2026/03/04T05:06:07")]
        [InlineData("<d>.<M> <fff>", "4.3 089")]
        [InlineData("<EPC>,<yy>,<Count>,<TIMESTAMP>", "<EPC>,26,<Count>,<TIMESTAMP>")]
        public void TimestampAndOutputFormatTokens(string format, string expected)
        {
            // Both converters give the same text for these formats, and <EPC>, <Count> and
            // <TIMESTAMP> pass through unchanged.
            Assert.Equal(expected, General.ConvertTimestamp(Read, format));
            Assert.Equal(expected, General.ConvertOutputFormat(Read, format));
        }

        /// <summary>
        /// A stored action the engine cannot read throws; MainViewModel's output thread catches it.
        /// </summary>
        [Theory]
        [InlineData("Shift", "{}", typeof(ArgumentException))]
        [InlineData("Insert", "not json", typeof(System.Text.Json.JsonException))]
        public void UnreadableActionThrows(string actionType, string value, Type expected)
        {
            // The action is built by hand, so its type name and value are raw strings: "Shift" is
            // no known action type, and "not json" is no Insert model.
            var rule = new DataEditingRule { Actions = new List<DataEditingAction> { new DataEditingAction { ActionType = actionType, Value = value } } };
            // IsAssignableFrom also accepts subclasses of the expected exception.
            Assert.IsAssignableFrom(expected, Record.Exception(() => General.ExecuteAdvancedRule("E1", "", "", rule)));
        }
    }
}
