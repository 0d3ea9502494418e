/*
 * Describes one named inventory profile for the RM300P reader, keeping each parameter as text or
 * an integer so it can be stored and edited. Update changes one parameter from text by ConfigID,
 * ToBaseSettings lists the current values with their allowed options for display, and ToRFIDConfig
 * turns the stored text into the typed RFIDConfig by parsing enum names and comparing switch
 * values with "On". The constructor's values form the "Default" profile that RM300PProfiles starts
 * with.
 */
using System;
using System.Collections.Generic;

using evroBex;
using evroBex.UHF.Params;

namespace TagAccess.Models.Config
{
    public class RM300PProfile: BaseProfile
    {
        /// <summary>
        /// Session and Target hold enum member names and must stay parseable by Enum.Parse in
        /// ToRFIDConfig.
        /// </summary>
        public string Session { get; set; }
        public string Target { get; set; }

        // Q Mode
        public string Algorithm { get; set; }

        /// <summary>
        /// Q values are offered from 0 to 15 in ToBaseSettings; no ordering between MinQ, StartQ
        /// and MaxQ is enforced in this class.
        /// </summary>
        public int StartQ { get; set; }
        public int MaxQ { get; set; }
        public int MinQ { get; set; }
        /// <summary>
        /// ToggleTarget, TagFocus and FastId are switches stored as "Off" or "On"; only the exact
        /// text "On" counts as enabled.
        /// </summary>
        public string ToggleTarget { get; set; }

        // RF Mode
        public string RfMode { get; set; }

        // Tag Focus
        public string TagFocus { get; set; }

        // Fast ID
        public string FastId { get; set; }

        public string ContinuousMode { get; set; }

        // Advanced
        public int LbtCfgSetting { get; set; }

        /// <summary>
        /// Every property gets a value here, so a new profile converts cleanly; RM300PProfiles.Add
        /// then overrides Name.
        /// </summary>
        public RM300PProfile() : base()
        {
            this.Name = "Default";

            this.Session = evroBex.Session.Session0.ToString();
            this.Target = evroBex.Target.A.ToString();

            this.Algorithm = AlgorithmType.Dynamic.ToString();
            this.StartQ = 4;
            this.MaxQ = 15;
            this.MinQ = 0;
            this.ToggleTarget = "On";

            // RF Mode
            this.RfMode = evroBex.RfMode.PR_ASK_Miller2_250KHz.ToString();

            // Tag Focus
            this.TagFocus = "Off";

            // Fast ID
            this.FastId = "Off";

            // Continuous Mode
            this.ContinuousMode = OperationMode.Normal.ToString();

            // Stored in whole units; ToRFIDConfig multiplies by 100, so the default -74 is passed
            // on as -7400.
            this.LbtCfgSetting = -74;
        }

        /// <summary>
        /// Only the listed IDs change the profile; others are ignored. Q sets Algorithm, and the
        /// numeric IDs use int.Parse, so non-integer text throws FormatException and leaves the
        /// profile unchanged.
        /// </summary>
        public override void Update(ConfigID id, string value)
        {
            switch (id)
            {
                // Renaming changes the key RM300PProfiles uses to find this profile.
                case ConfigID.ProfileName:
                    this.Name = value;
                    break;
                case ConfigID.Session:
                    this.Session = value;
                    break;
                case ConfigID.Target:
                    this.Target = value;
                    break;
                case ConfigID.Q:
                    this.Algorithm = value;
                    break;
                case ConfigID.StartQ:
                    this.StartQ = int.Parse(value.ToString());
                    break;
                case ConfigID.MaxQ:
                    this.MaxQ = int.Parse(value.ToString());
                    break;
                case ConfigID.MinQ:
                    this.MinQ = int.Parse(value.ToString());
                    break;
                case ConfigID.ToggleTarget:
                    this.ToggleTarget = value;
                    break;
                case ConfigID.RfMode:
                    this.RfMode = value;
                    break;
                case ConfigID.TagFocus:
                    this.TagFocus = value;
                    break;
                case ConfigID.FastId:
                    this.FastId = value;
                    break;
                case ConfigID.LbtCfgSetting:
                    this.LbtCfgSetting = int.Parse(value.ToString());
                    break;
            }
        }

        /// <summary>
        /// Creates fresh BaseSetting objects on each call, keyed by ConfigID. Session, Target and
        /// the numeric lists keep untranslated option text, while Q, the switches and RfMode
        /// translate their options.
        /// </summary>
        public override Dictionary<ConfigID, BaseSetting> ToBaseSettings()
        {
            Dictionary<ConfigID, BaseSetting> settings = new Dictionary<ConfigID, BaseSetting>();

            // The name is offered as its only option, the current value.
            BaseSetting newProfileName = new BaseSetting() { ID = ConfigID.ProfileName, RealValue = Name };
            newProfileName.Add(newProfileName.RealValue);
            settings.Add(newProfileName.ID, newProfileName);

            BaseSetting newSession = new BaseSetting() { ID = ConfigID.Session, RealValue = Session };
            newSession.Add(evroBex.Session.Session0.ToString());
            newSession.Add(evroBex.Session.Session1.ToString());
            newSession.Add(evroBex.Session.Session2.ToString());
            newSession.Add(evroBex.Session.Session3.ToString());
            settings.Add(newSession.ID, newSession);

            BaseSetting newTarget = new BaseSetting() { ID = ConfigID.Target, RealValue = Target };
            newTarget.Add(evroBex.Target.A.ToString());
            newTarget.Add(evroBex.Target.B.ToString());
            settings.Add(newTarget.ID, newTarget);

            BaseSetting newQ = new BaseSetting() { ID = ConfigID.Q, RealValue = Algorithm };
            newQ.Add(AlgorithmType.Fixed.ToString());
            newQ.Add(AlgorithmType.Dynamic.ToString());
            newQ.TranslateValue();
            settings.Add(newQ.ID, newQ);

            BaseSetting newStartQ = new BaseSetting() { ID = ConfigID.StartQ, RealValue = StartQ.ToString() };
            // Options are "0" through "15", sixteen entries, the same for StartQ, MaxQ and MinQ.
            for (int i = 0; i <= 15; i++)
            {
                newStartQ.Add(i.ToString());
            }
            settings.Add(newStartQ.ID, newStartQ);

            BaseSetting newMaxQ = new BaseSetting() { ID = ConfigID.MaxQ, RealValue = MaxQ.ToString() };
            for (int i = 0; i <= 15; i++)
            {
                newMaxQ.Add(i.ToString());
            }
            settings.Add(newMaxQ.ID, newMaxQ);

            BaseSetting newMinQ = new BaseSetting() { ID = ConfigID.MinQ, RealValue = MinQ.ToString() };
            for (int i = 0; i <= 15; i++)
            {
                newMinQ.Add(i.ToString());
            }
            settings.Add(newMinQ.ID, newMinQ);

            BaseSetting newAutoToggleTarget = new BaseSetting() { ID = ConfigID.ToggleTarget, RealValue = ToggleTarget };
            newAutoToggleTarget.Add("Off");
            newAutoToggleTarget.Add("On");
            newAutoToggleTarget.TranslateValue();
            settings.Add(newAutoToggleTarget.ID, newAutoToggleTarget);

            BaseSetting newRfMode = new BaseSetting() { ID = ConfigID.RfMode, RealValue = RfMode };
            // Fifteen RF modes are listed; the constructor's default PR_ASK_Miller2_250KHz is
            // among them, so the default value matches an option.
            newRfMode.Add(evroBex.RfMode.DSB_ASK_FM0_40KHz.ToString());
            newRfMode.Add(evroBex.RfMode.DSB_ASK_Miller2_300KHz.ToString());
            newRfMode.Add(evroBex.RfMode.DSB_ASK_FM0_400KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_Miller2_250KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_Miller4_250KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_Miller4_300KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_Miller4_640KHz.ToString());
            newRfMode.Add(evroBex.RfMode.DPR_ASK_Miller2_250KHz.ToString());
            newRfMode.Add(evroBex.RfMode.SSB_ASK_FM0_40KHz_R2000_RM300P.ToString());
            newRfMode.Add(evroBex.RfMode.SSB_ASK_FM0_160KHz_R2000_RM300P.ToString());
            newRfMode.Add(evroBex.RfMode.SSB_ASK_FM0_320KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_Miller4_400KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_FM0_400KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_FM0_640KHz.ToString());
            newRfMode.Add(evroBex.RfMode.PR_ASK_Miller2_160KHz.ToString());
            newRfMode.TranslateValue();
            settings.Add(newRfMode.ID, newRfMode);

            BaseSetting newTagFocus = new BaseSetting() { ID = ConfigID.TagFocus, RealValue = TagFocus };
            newTagFocus.Add("Off");
            newTagFocus.Add("On");
            newTagFocus.TranslateValue();
            settings.Add(newTagFocus.ID, newTagFocus);

            BaseSetting newFastID = new BaseSetting() { ID = ConfigID.FastId, RealValue = FastId };
            newFastID.Add("Off");
            newFastID.Add("On");
            newFastID.TranslateValue();
            settings.Add(newFastID.ID, newFastID);

            BaseSetting newLbtCfgSetting = new BaseSetting() { ID = ConfigID.LbtCfgSetting, RealValue = LbtCfgSetting.ToString() };
            // Options run from "-80" to "0", 81 entries; the default -74 lies inside this range.
            for (int i = -80; i <= 0; i++)
            {
                newLbtCfgSetting.Add(i.ToString());
            }
            settings.Add(newLbtCfgSetting.ID, newLbtCfgSetting);

            foreach (var setting in settings.Values)
            {
                setting.TranslateName();
            }

            return settings;
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException when a stored name is not a member of its enum, for
        /// example a Session set to text that is no Session name. Switch strings map to true only
        /// when exactly "On", so "on" gives false.
        /// </summary>
        public override RFIDConfig ToRFIDConfig()
        {
            return new RFIDConfig()
            {
                Session = Enum.Parse<evroBex.Session>(Session),
                Target = Enum.Parse<evroBex.Target>(Target),
                Algorithm = Enum.Parse<AlgorithmType>(Algorithm),
                StartQ = StartQ,
                MaxQ = MaxQ,
                MinQ = MinQ,
                ToggleTarget = ToggleTarget == "On",
                RfMode = Enum.Parse<evroBex.RfMode>(RfMode),
                TagFocus = TagFocus == "On",
                FastId = FastId == "On",
                ContinuousMode = ContinuousMode == OperationMode.Normal.ToString(),
                LbtCfgSetting = LbtCfgSetting * 100,
            };
        }
    }
}
