namespace TagAccess.ViewModels;

using System;
using System.Windows;
using TagAccess.Models;
using TagAccess.Models.Config;
using TagAccess.Models.Events;
using TagAccess.Utilities;
using evroBex;

/// <summary>
/// Provide all diagnostic data.
/// </summary>
public class DiagnosticViewModel : BaseViewModel, IDisposable
{
    /// <summary>
    /// The two test panels. Through the flags below, only one test may be switched on at a time.
    /// </summary>
    public CarrierWaveSettingsViewModel CarrierWaveSettingsViewModel { get; set; }
    public TxRandomDataSettingsViewModel TxRandomDataSettingsViewModel { get; set; }
    public bool IsCarrierWaveCanEnabled { get; set; } = true;    // By default, only CarrierWave and TxRandomData can enabled at the same time.
    public bool IsTxRandomDataCanEnabled { get; set; } = true;

    /// <summary>
    /// The view model passes itself in so each panel can report when its test is switched on or
    /// off.
    /// </summary>
    public DiagnosticViewModel(DeviceType deviceType, DiagnosticSettings settings)
    {
        CarrierWaveSettingsViewModel = new CarrierWaveSettingsViewModel(deviceType, settings.CarrierWaveConfig, this);
        CarrierWaveSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;

        TxRandomDataSettingsViewModel = new TxRandomDataSettingsViewModel(deviceType, settings.TxRandomDataConfig, this);
        TxRandomDataSettingsViewModel.PropertyChangeEvent += OnPropertyChangeEvent;
    }

    ~DiagnosticViewModel()
    {
        Dispose(false);
    }

    ///<summary>
    /// Reset flag.
    ///</summary>
    public void ResetDiagnosticEnableFlag()
    { 
        // Both tests become available again. Each UpdateOperateState call rebuilds that panel,
        // resetting its enable row to "Off".
        IsCarrierWaveCanEnabled = true;
        IsTxRandomDataCanEnabled = true;
        CarrierWaveSettingsViewModel.UpdateOperateState(IsCarrierWaveCanEnabled);
        TxRandomDataSettingsViewModel.UpdateOperateState(IsTxRandomDataCanEnabled);
    }

    ///<summary>
    /// Set flag and operate state.
    ///</summary>
    /// <param name="isCarrierWaveEnabled">isCarrierWaveEnabled.</param>
    public void SetCarrierWaveEnableFlag(bool isCarrierWaveEnabled)
    {
        // Carrier wave on locks the random-data enable row, and off unlocks it. Only the other
        // panel is rebuilt, so the carrier wave rows keep their state.
        IsTxRandomDataCanEnabled = !isCarrierWaveEnabled;
        IsCarrierWaveCanEnabled = true;
        TxRandomDataSettingsViewModel.UpdateOperateState(IsTxRandomDataCanEnabled);
    }

    ///<summary>
    /// Set flag and operate state.
    ///</summary>
    /// <param name="isTxRandomDataEnabled">isTxRandomDataEnabled.</param>
    public void SetTxRandomDataEnableFlag(bool isTxRandomDataEnabled)
    {
        // This mirrors SetCarrierWaveEnableFlag: random data on locks the carrier wave enable row.
        IsCarrierWaveCanEnabled = !isTxRandomDataEnabled;
        IsTxRandomDataCanEnabled = true;
        CarrierWaveSettingsViewModel.UpdateOperateState(IsCarrierWaveCanEnabled);
    }

    ///<summary>
    /// Update all diagnostic settings.
    ///</summary>
    /// <param name="deviceType">Device type.</param>
    /// <param name="settings">Settings.</param>
    public void Update(DeviceType deviceType, DiagnosticSettings settings)
    {
        UpdateCarrierWaveSettings(deviceType, settings);
        UpdateTxRandomDataSettings(deviceType, settings);
    }

    ///<summary>
    /// Update carrier wave setting.
    ///</summary>
    /// <param name="deviceType">Device type.</param>
    /// <param name="settings">Settings.</param>
    public void UpdateCarrierWaveSettings(DeviceType deviceType, DiagnosticSettings settings)
    {
        CarrierWaveSettingsViewModel.Update(deviceType, settings.CarrierWaveConfig);
    }

    ///<summary>
    /// Update tx random data setting.
    ///</summary>
    /// <param name="deviceType">Device type.</param>
    /// <param name="settings">Settings.</param>
    public void UpdateTxRandomDataSettings(DeviceType deviceType, DiagnosticSettings settings)
    {
        TxRandomDataSettingsViewModel.Update(deviceType, settings.TxRandomDataConfig);
    }

    ///<summary>
    /// Update the connect state.
    ///</summary>
    /// <param name="connectState">ConnectState.</param>
    public void UpdateConnectState(ConnectState connectState)
    {
        // The panels only store the state and show it at their next rebuild.
        CarrierWaveSettingsViewModel.UpdateConnectState(connectState);
        TxRandomDataSettingsViewModel.UpdateConnectState(connectState);
    }

    // Handle the event.
    private void OnPropertyChangeEvent(object sender, PropertyChangeEventArgs e)
    {
        // Forward event.
        TriggerPropertyChangeEvent(e);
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
                // Handlers are detached before the panels are disposed, so nothing is forwarded
                // from a panel being torn down.
                CarrierWaveSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;
                TxRandomDataSettingsViewModel.PropertyChangeEvent -= OnPropertyChangeEvent;

                CarrierWaveSettingsViewModel.Dispose();
                TxRandomDataSettingsViewModel.Dispose();
            }

            _disposed = true;
        }
    }
}
