/*
 * Carries the inventory and radio settings for tag operations as plain settable properties and
 * prints them. The constructor runs Init after the property initializers, so Init's values are
 * what a new instance holds. ToString prints every setting, while ToString(DeviceType) prints only
 * the subset for RP902 or RM300P and nothing for any other device type.
 */
using System.Text;

namespace evroBex.UHF.Params
{
    /// <summary>
    /// 标签操作参数设置
    /// </summary>
    public class RFIDConfig
    {
        /// <summary>
        /// 目标
        /// </summary>
        public Target Target { get; set; }

        /// <summary>
        /// 持续模式
        /// </summary>
        public bool ContinuousMode { get; set; } = true;

        /// <summary>
        /// 会话
        /// </summary>
        public Session Session { get; set; }

        /// <summary>
        /// 编码格式
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// TARI格式
        /// </summary>
        public TARIType TARIType { get; set; }

        /// <summary>
        /// This initializer and the ones for Power and InventoryTime are overwritten by Init. A new
        /// instance therefore has BLF_256, power 22 and inventory time 40, not BLF_640, 17 and 200.
        /// </summary>
        public BLFType BLFType { get; set; } = BLFType.BLF_640;

        public AlgorithmType Algorithm { get; set; } = AlgorithmType.DynamicQ;

        public bool ToggleTarget { get; set; } = true;

        /// <summary>
        /// 快速模式
        /// </summary>
        public bool FastMode { get; set; }

        public int Power { get; set; } = 17;

        /// <summary>
        /// ModuleProfile, IdleTime and MinQ have no initializer, so they hold 0 from the type
        /// default and Init sets them to 0 again.
        /// </summary>
        public int ModuleProfile { get; set; }
        public int InventoryTime { get; set; } = 200;
        public int IdleTime { get; set; }
        /// <summary>
        /// StartQ, MaxQ and MinQ end up as 4, 15 and 0. No setter checks that StartQ lies between
        /// MinQ and MaxQ or limits any other value.
        /// </summary>
        public int StartQ { get; set; } = 4;
        public int MaxQ { get; set; } = 15;
        public int MinQ { get; set; }
        public QueryGroupSelected Selected { get; set; } = QueryGroupSelected.All;
        public RfMode RfMode { get; set; } = RfMode.RF_323;

        /// <summary>
        /// 因稳定性跟随标签
        /// true: 读到标签 
        /// false: 频率切换
        /// </summary>
        public bool TagFocus { get; set; }

        /// <summary>
        /// 增加FastId功能
        /// </summary>
        public bool FastId { get; set; }

        /// <summary>
        /// Init sets the same value again, so this default survives construction unchanged.
        /// </summary>
        public int LbtCfgSetting { get; set; } = -7400;

        /// <summary>
        /// RFIDConfig类构造函数
        /// </summary>
        public RFIDConfig()
        {
            // Init runs after every property initializer, so a default changed in an initializer
            // must also be changed in Init to take effect.
            Init();
        }

        /// <summary>
        /// Sets all 21 properties. Target, Session, Encoding, TARIType, FastMode and TagFocus have
        /// no initializer and get their starting values only here.
        /// </summary>
        private void Init()
        {
            ContinuousMode = true;
            Target = Target.A;
            Session = Session.S0;
            Encoding = Encoding.M8;
            TARIType = TARIType.T_6_25;
            BLFType = BLFType.BLF_256;
            Algorithm = AlgorithmType.DynamicQ;
            FastMode = false;
            ToggleTarget = true;
            ModuleProfile = 0;
            Power = 22;
            InventoryTime = 40;
            IdleTime = 0;
            StartQ = 4;
            MaxQ = 15;
            MinQ = 0;
            Selected = QueryGroupSelected.All;
            RfMode = RfMode.RF_323;
            TagFocus = false;
            FastId = false;
            LbtCfgSetting = -7400;
        }

        /// <summary>
        /// 格式化输出
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            // Prints every setting as comma-separated name and value pairs in a fixed order, which
            // differs from the declaration order; for example, the Q limits follow Algorithm.
            StringBuilder sb = new StringBuilder();
            sb.Append("Continuous: ").Append(ContinuousMode).Append(", ")
              .Append("Target: ").Append(Target).Append(", ")
              .Append("Session: ").Append(Session).Append(", ")
              .Append("Encoding: ").Append(Encoding).Append(", ")
              .Append("TARI: ").Append(TARIType).Append(", ")
              .Append("BLF: ").Append(BLFType).Append(", ")
              .Append("Algorithm: ").Append(Algorithm).Append(", ")
              .Append("Start Q: ").Append(StartQ).Append(", ")
              .Append("Max Q: ").Append(MaxQ).Append(", ")
              .Append("Min Q: ").Append(MinQ).Append(", ")
              .Append("Profile: ").Append(ModuleProfile).Append(", ")
              .Append("Inventory Time: ").Append(InventoryTime).Append(", ")
              .Append("Idle Time: ").Append(IdleTime).Append(", ")
              .Append("Toggle Target: ").Append(ToggleTarget).Append(", ")
              .Append("Fast Mode: ").Append(FastMode).Append(", ")
              .Append("Selected: ").Append(Selected).Append(", ")
              .Append("RfMode: ").Append(RfMode).Append(", ")
              .Append("TagFocus: ").Append(TagFocus).Append(", ")
              .Append("FastId: ").Append(FastId).Append(", ")
              .Append("LbtCfgSetting: ").Append(LbtCfgSetting);

            return sb.ToString();
        }

        /// <summary>
        /// 根据设备类型格式化输出
        /// </summary>
        /// <param name="deviceType">设备类型</param>
        /// <returns>字符串</returns>
        public string ToString(DeviceType deviceType)
        {
            StringBuilder sb = new StringBuilder();
            // Any device type other than the two cases leaves the builder empty, so the method
            // returns an empty string.
            switch (deviceType)
            {
                // RP902 output stops after Fast Mode, leaving out Selected, RfMode, TagFocus,
                // FastId and LbtCfgSetting.
                case DeviceType.RP902:
                    sb.Append("Continuous: ").Append(ContinuousMode).Append(", ")
                      .Append("Target: ").Append(Target).Append(", ")
                      .Append("Session: ").Append(Session).Append(", ")
                      .Append("Encoding: ").Append(Encoding).Append(", ")
                      .Append("TARI: ").Append(TARIType).Append(", ")
                      .Append("BLF: ").Append(BLFType).Append(", ")
                      .Append("Algorithm: ").Append(Algorithm).Append(", ")
                      .Append("Start Q: ").Append(StartQ).Append(", ")
                      .Append("Max Q: ").Append(MaxQ).Append(", ")
                      .Append("Min Q: ").Append(MinQ).Append(", ")
                      .Append("Profile: ").Append(ModuleProfile).Append(", ")
                      .Append("Inventory Time: ").Append(InventoryTime).Append(", ")
                      .Append("Idle Time: ").Append(IdleTime).Append(", ")
                      .Append("Toggle Target: ").Append(ToggleTarget).Append(", ")
                      .Append("Fast Mode: ").Append(FastMode);
                    break;

                // RM300P output leaves out Encoding, TARI, BLF, Inventory Time, Idle Time and Fast
                // Mode, but includes Selected through LbtCfgSetting.
                case DeviceType.RM300P:
                    sb.Append("Continuous: ").Append(ContinuousMode).Append(", ")
                      .Append("Target: ").Append(Target).Append(", ")
                      .Append("Session: ").Append(Session).Append(", ")
                      .Append("Algorithm: ").Append(Algorithm).Append(", ")
                      .Append("Start Q: ").Append(StartQ).Append(", ")
                      .Append("Max Q: ").Append(MaxQ).Append(", ")
                      .Append("Min Q: ").Append(MinQ).Append(", ")
                      .Append("Profile: ").Append(ModuleProfile).Append(", ")
                      .Append("Toggle Target: ").Append(ToggleTarget).Append(", ")
                      .Append("Selected: ").Append(Selected).Append(", ")
                      .Append("RfMode: ").Append(RfMode).Append(", ")
                      .Append("TagFocus: ").Append(TagFocus).Append(", ")
                      .Append("FastId: ").Append(FastId).Append(", ")
                      .Append("LbtCfgSetting: ").Append(LbtCfgSetting);
                    break;
            }
            // Each case ends its chain without a trailing separator, so a non-empty result has no
            // final comma.
            return sb.ToString();
        }
    }
}
