/*
 * Holds diagnostic settings, carrier wave and random-data transmit, for the RM300P model only. The
 * Update methods ignore any other model. GetTarget returns null for other models, so
 * GetCarrierWaveConfig and GetTxRandomDataConfig throw NullReferenceException when given one.
 */
using evroBex;

namespace TagAccess.Models.Config
{
    public class DiagnosticBase
    {
        public CarrierWaveConfig CarrierWaveConfig { get; set; }
        public TxRandomDataConfig TxRandomDataConfig { get; set; }

        /// <summary>
        /// Both sub-configs are created here, so an RM300P target never has null members after
        /// construction.
        /// </summary>
        public DiagnosticBase()
        {
            CarrierWaveConfig = new CarrierWaveConfig();
            TxRandomDataConfig = new TxRandomDataConfig();
        }
    }

    public class DiagnosticConfig
    {
        public DiagnosticBase RM300P { get; set; }

        public DiagnosticConfig()
        {
            RM300P = new DiagnosticBase();
        }

        public DiagnosticBase GetTarget(DeviceType model)
        {
            if (model == DeviceType.RM300P)
            {
                return RM300P;
            }
            return null;
        }

        public void UpdateCarrierWave(DeviceType model, ConfigID id, string value)
        {
            if (model == DeviceType.RM300P) 
            {
                RM300P.CarrierWaveConfig.Update(id, value);
            }
        }

        public void UpdateTxRandomData(DeviceType model, ConfigID id, string value)
        {
            if (model == DeviceType.RM300P)
            {
                RM300P.TxRandomDataConfig.Update(id, value);
            }
        }

        internal CarrierWaveConfig GetCarrierWaveConfig(DeviceType model)
        {
            return GetTarget(model).CarrierWaveConfig;
        }

        internal TxRandomDataConfig GetTxRandomDataConfig(DeviceType model)
        {
            return GetTarget(model).TxRandomDataConfig;
        }
    }
}
